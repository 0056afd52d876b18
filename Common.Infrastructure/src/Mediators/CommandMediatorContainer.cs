/*
 * Process-wide singleton that stores one mediator object untyped and hands it back cast to
 * whatever type a caller asks for. GetMediator returns null before anything is registered. The
 * cast throws InvalidCastException if the stored object is not of the requested type.
 */
namespace Common.Infrastructure.Mediators
{
    public class CommandMediatorContainer
    {
        #region Singleton

        private static object syncRoot = new object();

        private static CommandMediatorContainer _instance;
        public static CommandMediatorContainer Instance
        {
            get
            {
                // lazy
                if (_instance == null)
                {
                    // The lock plus the second null check stop two threads that both saw null from
                    // creating two instances.
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new CommandMediatorContainer();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region Fields
        private object _commandMediator;
        #endregion

        #region Methods
        public void RegisterMediatorContainer(object commandMediatorContainer)
        {
            _commandMediator = commandMediatorContainer;
        }
        public T GetMediator<T>() where T : class
        {
            return (T)_commandMediator;
        }
        #endregion
    }
}
