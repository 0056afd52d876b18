/*
 * Turns zoom rendering off while the user drags the view and back on when the drag ends. At the
 * end it requests one zoom render, but only when the image grid has a positive size.
 */
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Operations.Layers;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Core.Managers
{
    public class MoveManager
    {
        private readonly IEventAggregator _eventAggregator;
        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;
        private LayersSettingsHelper _layersSettingsHelper;

        public MoveManager(IProcessingManager processingManager, IImageStorage imageStorage)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;

            Init();
        }

        public void StartMoveImage()
        {
            MoveOperationStart();
        }

        public void StopMoveImage()
        {
            MoveOperationFinished();
        }

        private void Init()
        {
            _layersSettingsHelper = new LayersSettingsHelper();
        }

        private void MoveOperationStart()
        {
            // Nothing is queued here; zoom rendering stays off until StopMoveImage is called.
            _processingManager.IsRenderZoom(false);
        }

        private void MoveOperationFinished()
        {
            _processingManager.IsRenderZoom(true);

            Size grid = _imageStorage.ImageState.ImageStateInfo.ImagesGridSize;

            // A grid with a zero dimension, for example 0 by 0 before any image grid exists, turns
            // rendering back on without requesting a render.
            if (grid.Width > 0 && grid.Height > 0)
            {
                var renderSetting = _layersSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState);
                _processingManager.AddRenderOperationZoom(renderSetting);
            }
        }
    }
}
