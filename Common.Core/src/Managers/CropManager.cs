/*
 * Applies crops and produces an uncropped preview image. CropImage stores the adjustment, where
 * null means the crop is removed and the size returns to the original image size. It then
 * recomputes the size, sends the crop to all main-type queues, renders the fit-to-screen view and
 * raises a finished notification once the fit-to-screen queue reaches it. GetImageWithoutCropAsync
 * blocks the caller while the main queue spawns a temporary copy processing that renders without
 * the crop; the render callback hands the image back through a field and an event.
 */
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Managers
{
    public class CropManager
    {
        private readonly IEventAggregator _eventAggregator;
        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;
        /// <summary>
        /// Reset at the start of each uncropped-image request and set only by a qualifying render
        /// result.
        /// </summary>
        private ManualResetEventSlim _resetRenderImage;
        private ImageVary _imageWithoutCrop;
        /// <summary>
        /// Exists only while an uncropped image is being rendered; CleanCopyProcessing removes it.
        /// </summary>
        private IProcessing _copyProcessing;
        private UIController _uiController;
        private ProcessingSettings _processingSettings;
        private CropSettingsHelper _cropSettingsHelper;

        public CropManager(
            IProcessingManager processingManager,
            IImageStorage imageStorage,
            UIController uiController,
            ProcessingSettings processingSettings)
        {
            _processingSettings = processingSettings ?? throw new ArgumentNullException(nameof(processingSettings));
            _processingManager = processingManager ?? throw new ArgumentNullException(nameof(processingManager));
            _imageStorage = imageStorage ?? throw new ArgumentNullException(nameof(imageStorage));
            _uiController = uiController ?? throw new ArgumentNullException(nameof(uiController));
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        public void CropImage(ICropAdjustment cropAdjustment)
        {
            _imageStorage.CropAdjustment = cropAdjustment;
            // A null adjustment resets the size to the size recorded in ImageInfo before
            // UpdateImageSize runs.
            if (cropAdjustment == null)
            {
                _imageStorage.SetImageSize(_imageStorage.ImageInfo.ImageSize);
            }
            _imageStorage.UpdateImageSize(null);


            EnqueueCropOperation(new CropOperation(cropAdjustment));
            _uiController.RaiseDocumentContentChanged();
        }

        private void Init()
        {
            _resetRenderImage = new ManualResetEventSlim();
            _cropSettingsHelper = new CropSettingsHelper();
        }

        /// <summary>
        /// The method contains no await, so despite its Task return type it runs synchronously and
        /// blocks the caller until the render has produced an image.
        /// </summary>
        public async Task<ImageVary> GetImageWithoutCropAsync()
        {
            _resetRenderImage.Reset();

            var operation = new PauseOperation(processingMain =>
            {
                FitToScreenWithoutCropProccessing(processingMain);
            });

            _processingManager.EnqueueOperationMain(operation);
            _resetRenderImage.Wait();
            // The callback is cleared before the copy is unregistered, so a late render cannot
            // overwrite the image field after this point.
            CleanCopyProcessing();

            var image = _imageWithoutCrop;
            // The field is cleared so that a later call cannot return this image again.
            _imageWithoutCrop = null;

            return image;
        }

        private void CleanCopyProcessing()
        {
            if (_copyProcessing != null)
            {
                _copyProcessing.RenderFinished = null;
                _processingManager.UnregisterProcessing(_copyProcessing);
                _copyProcessing = null;
            }
        }

        private void FitToScreenWithoutCropProccessing(IProcessingExtended processingMain)
        {
            _copyProcessing = _processingManager.CreateCopyProcessing(processingMain, ProcessingTypeEnum.PROCESSING_SRC_SAVE, _processingSettings);
            _copyProcessing.RenderFinished = FitToScreenWithoutCropRenderFinished;
            var renderSetting = _cropSettingsHelper.CreateRenderSettingForFitToScreenWithoutCrop(_imageStorage);
            _processingManager.AddRenderOperationCopyProcessing(_copyProcessing, renderSetting);
        }

        private void FitToScreenWithoutCropRenderFinished(IRenderResult result)
        {
            // Results from other processing types and results without an image are ignored; the
            // event then stays unset and the caller keeps waiting.
            if (result.ProcessingType != ProcessingTypeEnum.PROCESSING_SRC_SAVE)
            {
                return;
            }

            if (result.ImageCurrent == null)
            {
                return;
            }

            _imageWithoutCrop = result.ImageCurrent;
            _resetRenderImage.Set();
        }

        private void EnqueueCropOperation(CropOperation operation)
        {
            // The crop goes to all main-type queues, but only the fit-to-screen view is rendered
            // here.
            _processingManager.EnqueueOperationAllMain(operation);

            var cropSetting = _cropSettingsHelper.CreateRenderSettingForFitToScreen(ProcessingRenderEnum.LAYERS_AND_BACKGROUND, _imageStorage, operation.CropAdjustment);
            _processingManager.AddRenderOperationFitToScreen(cropSetting);

            // Queued after the render request, so the crop-finished notification runs only when
            // the fit-to-screen queue reaches this point.
            _processingManager.EnqueueOperationFitToScreen(new PauseOperation(processing => FinishCropProcessing(processing)));
        }

        private void FinishCropProcessing(IProcessingExtended processing)
        {
            _uiController.RaiseCropOperationFinished();
        }
    }
}
