/*
 * Holds one EventAggregator for the whole process, created the first time EventAggregator is read.
 * The managers fetch it from here, so events published by one reach subscribers registered by
 * another.
 */
using Prism.Events;

namespace Common.Infrastructure.Logics
{
    public class EventContainer
    {
        private static readonly EventContainer _eventInstance = new EventContainer();
        
        public static EventContainer EventInstance => _eventInstance;

        private IEventAggregator _eventAggregator;
        public IEventAggregator EventAggregator
        {
            get
            {
                if (_eventAggregator == null)
                {
                    _eventAggregator = new EventAggregator();
                }

                return _eventAggregator;
            }
        }


        private EventContainer()
        {
        }
    }
}
