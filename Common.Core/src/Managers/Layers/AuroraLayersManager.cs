/*
 * Extends LayersManager to build a document's layers on load and to keep the original image
 * current while decoding continues. LoadImageWaitRender opens a BeginUpdate batch and adds the
 * source layer, swapping in a middle image as the original when one is given. It then records and
 * announces the load state and adds an adjustment layer with its filter group. It ends the batch
 * with a render only for new documents. The constructor registers ImageProcessorUpdateCallback,
 * and each call refreshes the image info, the stored load state and the original from the base
 * layer, then raises the load-state change.
 */
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Processing;

using MiplWrapper;
using System;
using System.Linq;

namespace Common.Core.Managers.Layers
{
    public class AuroraLayersManager : LayersManager
    {
        #region Private Members
        private UIController _uiController;
        #endregion Private Members

        public AuroraLayersManager(IProcessingManager processingManager,
                                   ICacheManager cacheManager,
                                   IImageStorage imageStorage,
                                   UIController uiController,
                                   INumberGeneratorService numberGenerator)
            : base(processingManager, cacheManager, imageStorage, uiController, numberGenerator)
        {
            // This check runs only after the base constructor has already received uiController.
            _uiController = uiController ?? throw new NullReferenceException();
            // Registered after _uiController is set, because the callback uses it.
            ProcessingManager.SetImageProcessorUpdateCallback(ImageProcessorUpdateCallback);
        }

        /// <summary>
        /// Добавляет в LayersManager исходное и корректирующее слои при открытии нового документа.
        /// </summary>
        /// <param name="image">Loaded image</param>
        /// <param name="layerName">Слой которому присуждается исходное изображение</param>
        public override ILayer LoadImageWaitRender(MiplImage image, string cacheNameImageFile, string layerName, MiplImageData middleImage, bool isNewDocument)
        {
            BeginUpdate();
            AddInitialImageLayer(image, cacheNameImageFile, layerName, true);
            if (middleImage != null)
                ChangeOriginal(middleImage);
            // The chained assignment stores the cast load state in the image state and keeps it
            // for the UI notification below.
            var loadState = ImageStorage.ImageState.ImageLoadState = (ImageLoadState)image.GetLoadState();
            _uiController.RaiseImageLoadStateChanged(loadState);
            var correctingLayer = AddInitialAdjustmentLayer(image);
            CreateFilterGroup(correctingLayer);
            // When isNewDocument is false, the BeginUpdate above has no matching end in this
            // method.
            if (isNewDocument)
                EndUpdateWaitRender();
            return correctingLayer;
        }

        private void ImageProcessorUpdateCallback()
        {
            // The state is read from the processor on every call, so the image info and stored
            // state follow decoding progress.
            var loadState = (ImageLoadState)GetCurrentLoadState();
            UpdateImageInfo(loadState);
            ImageStorage.ImageState.ImageLoadState = loadState;
            UpdateOriginal();
            _uiController.RaiseImageLoadStateChanged(loadState);
        }

        private void UpdateImageInfo(ImageLoadState state)
        {
            var layer = Layers.FirstOrDefault(l => l.IsBaseLayer);
            state.ImageInfo = ImageStorage.GetImageInfo(layer);
        }

        private void UpdateOriginal()
        {
            var layer = Layers.FirstOrDefault(l => l.IsBaseLayer);
            var image = layer?.ImageSource.GetImageData();
            // Returns without opening an update batch when there is no base layer or it has no
            // image data yet.
            if (image == null)
                return;
            BeginUpdate();
            ChangeOriginal(image);
            EndUpdateRenderOriginal(false);
        }
    }
}
