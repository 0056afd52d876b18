/*
 * Relays cursor positions to a PickerUpdateModel and republishes each colour matrix the model
 * reports as a PreviewMatrixDataChanged event on the shared Prism event aggregator. The model is
 * built once in the constructor from the processing manager, image storage and settings. Its
 * PreviewMatrixDataChaged callback is wired there, so every matrix it produces reaches subscribers
 * through OnPreviewMatrixDataChaged. StartUpdate and StopUpdate are passed straight to the model.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Picker;
using Common.Infrastructure.Events.PickerEvents;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Common.Core.Managers
{
    public class PickerManager : IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly PickerUpdateModel _pickerUpdateModel;
        private IProcessingManager _processingManager;
        private IImageStorage _storage;

        public PickerManager(IProcessingManager processingManager, IImageStorage storage, ProcessingSettings processingSettings)
        {
            // Null settings throw before anything is assigned, so the model is never built without
            // them.
            var settings = processingSettings ?? throw new Exception("ProcessingSettings is null");
            _processingManager = processingManager;
            _storage = storage;

            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pickerUpdateModel = new PickerUpdateModel(_processingManager, _storage, settings);
            // Assigning the callback with "=" makes this manager the only receiver of the model's
            // matrix reports.
            _pickerUpdateModel.PreviewMatrixDataChaged = OnPreviewMatrixDataChaged;
        }

        public void UpdatePickerPosition(Point pixelPosition)
        {
            // Nothing is returned here; the resulting matrix reaches subscribers only through the
            // callback wired in the constructor.
            _pickerUpdateModel?.GetPickerMatrix(pixelPosition);
        }

        public void StartUpdate()
        {
            _pickerUpdateModel?.StartUpdate();
        }

        public void StopUpdate()
        {
            _pickerUpdateModel?.StopUpdate();
        }

        /// <summary>
        /// Only drops this manager's references to the processing manager and storage.
        /// </summary>
        public void Dispose()
        {
            _processingManager = null;
            _storage = null;
        }

        #region Events
        private void OnPreviewMatrixDataChaged(List<ColorData> matrix)
        {
            _eventAggregator.GetEvent<PreviewMatrixDataChanged>().Publish(matrix);
        }
        #endregion
    }
}
