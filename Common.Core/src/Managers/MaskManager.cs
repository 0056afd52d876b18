/*
 * Sends mask edits for a layer to the zoom queue. Edits that change the image also render the zoom
 * view and then, through a pause on the zoom queue, copy the zoom image processor into the
 * fit-to-screen, main and low queues and render the fit-to-screen view. CopyMask changes nothing
 * visible, so it skips both steps. Showing the mask only publishes an event.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Mask;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Core.Managers
{
    public class MaskManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IProcessingManager _processingManager;
        private readonly IImageStorage _imageStorage;
        private MaskSettingsHelper _maskSettingsHelper;

        public MaskManager(IProcessingManager processingManager, IImageStorage imageStorage)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;

            Init();
        }

        public void ClearMask(uint idLayer)
        {
            Enqueue(new ClearMaskOperation(idLayer), true);
        }

        public void InvertMask(uint idLayer)
        {
            Enqueue(new InvertMaskOperation(idLayer), true);
        }

        public void FillMask(uint idLayer)
        {
            Enqueue(new FillMaskOperation(idLayer), true);
        }

        public void CopyMask(uint idLayer)
        {
            Enqueue(new CopyMaskOperation(idLayer), false);
        }

        public void PasteMask(uint idLayer)
        {
            Enqueue(new PasteMaskOperation(idLayer), true);
        }

        /// <summary>
        /// Nothing is queued here; subscribers to the ShowMask event decide what to do with the
        /// flag.
        /// </summary>
        public void ShowMask(bool isShow)
        {
            _eventAggregator.GetEvent<Core.Events.DocumentEvents.ShowMask>().Publish(isShow);
        }

        public void RemoveMask(uint idLayer)
        {
            Enqueue(new RemoveMaskOperation(idLayer), true);
        }

        private void Init()
        {
            _maskSettingsHelper = new MaskSettingsHelper();
        }

        private void Enqueue(ProcessingOperation operation, bool isRender)
        {
            // The operation is always queued first, so the zoom render and the processor copy that
            // follow see its result.
            _processingManager.EnqueueOperationZoom(operation);

            if (isRender)
            {
                _processingManager.AddRenderOperationZoom(_maskSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState));
                CopyProcessorFromZoomToFitToScreen();
            }
        }

        private void CopyProcessorFromZoomToFitToScreen()
        {
            // The pause runs on the zoom queue after the edit and its render request, so the
            // copied processor includes the edit.
            PauseOperation operation = new PauseOperation(CopyProcessorAndRender);
            _processingManager.EnqueueOperationZoom(operation);
        }

        private void CopyProcessorAndRender(IProcessingExtended processingZoom)
        {
            // CopyMiplImageProcessor is called once for each target queue, so the three queues
            // never receive the same result object.
            var operationFitToScreen = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationFitToScreen(operationFitToScreen);

            var operationMain = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationMain(operationMain);

            var operationLow = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationLow(operationLow);

            // Only the fit-to-screen view is rendered; main and low get their copies without a
            // render request.
            var renderSetting = _maskSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState);
            _processingManager.AddRenderOperationFitToScreen(renderSetting);
        }
    }
}
