/*
 * Passes colour-picker requests to PickerManager: moving the picker to a pixel position, and
 * starting or stopping its updates. Each call goes straight through, and the class keeps no state
 * of its own.
 */
using Common.Core.Managers;
using Common.Infrastructure.Logics;
using Prism.Events;
using System.Drawing;

namespace Common.Core.Services
{
    public class PickerService
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly PickerManager _pickerManager;
        private readonly Interfaces.ILayersManager _layersManager;

        public PickerService(PickerManager pickerManager, Interfaces.ILayersManager layersManager)
        {
            _pickerManager = pickerManager;
            _layersManager = layersManager;
            // The event aggregator comes from the application-wide EventContainer instance rather
            // than from the constructor.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        public void UpdatePickerPosition(Point pixelPosition)
        {
            _pickerManager.UpdatePickerPosition(pixelPosition);
        }

        public void StartUpdate()
        {
            _pickerManager.StartUpdate();
        }

        public void StopUpdate()
        {
            _pickerManager.StopUpdate();
        }
    }
}
