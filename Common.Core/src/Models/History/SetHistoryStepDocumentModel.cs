/*
 * Applies a saved history step to an open document and then refreshes the interface. SetStep
 * snapshots every layer's transform and puts the UI and layers manager into a batched update. It
 * then lets SetHistoryStepModel rebuild the layers and applies the step's orientation and crop
 * before ending the batch. Ending the batch reselects or refreshes the current layer and updates
 * masks and previews, and the transform snapshot decides whether preset previews are redrawn. The
 * current layer's ID and filter IDs are captured once at construction and serve as the baseline
 * for that comparison.
 */
using Common.Core.Controllers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Common.Core.Models.History
{
    public class SetHistoryStepDocumentModel
    {
        #region Private Fields

        private readonly bool _isUpdateMasksAndPreviews;
        private readonly IImageDocument _document;
        private readonly UIController _uiController;
        private SetHistoryStepModel _setHistoryStepModel;

        private uint _currentLayerID;
        private List<uint> _filtersIds;

        #endregion

        #region .ctor

        public SetHistoryStepDocumentModel(IImageDocument document, UIController uiController)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _uiController = uiController ?? throw new ArgumentNullException(nameof(uiController));

            Init();
        }

        #endregion

        #region Public Methods

        public DocumentErrorsEnum SetStep(string pathToStep)
        {
            // Matrices are captured before anything changes, so CheckImageTransform can compare
            // against them afterwards.
            var layersMatrix = _document.LayersManager.Layers.ToDictionary(x => x.ID, x => x.TransformMatrix);

            SetDocumentToLoadingState();

            var error = _setHistoryStepModel.SetStep(pathToStep);

            // A failed rebuild returns its error immediately, before orientation and crop are
            // applied.
            if (error != DocumentErrorsEnum.NoErrors)
            {
                _uiController.StopHistoryStepChange();
                _document.LayersManager.EndUpdate();
                return error;
            }

            // Orientation is applied before the crop, and its result decides which preview update
            // SetDocumentToNormalState runs.
            var orientationChanged = SetImageOrientation(_setHistoryStepModel.Result.ImageOrientation);

            SetCropDescription(_setHistoryStepModel.Result.CropAdjustment);

            SetDocumentToNormalState(orientationChanged);

            CheckImageTransform(layersMatrix, _document.LayersManager.Layers);

            return DocumentErrorsEnum.NoErrors;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The baseline layer and filter IDs come from the layer that is current when this model is
        /// created, so one instance describes one step change.
        /// </summary>
        private void Init()
        {
            _setHistoryStepModel = new SetHistoryStepModel(_document.LayersManager, _document.CacheManager, _document.NumberGeneratorService, _document.DeserializeSpecific);

            var layer = _document.LayersManager.CurrentLayer;
            _currentLayerID = layer.ID;
            _filtersIds = new List<uint>(layer.FiltersGroup.Filters.Select(x => x.ID));
        }

        private void CheckImageTransform(IDictionary<uint, Matrix> layersMatrix, IReadOnlyCollection<ILayer> historyLayers)
        {
            // A layer that is new or whose matrix changed triggers the redraw. Example: a layer
            // with ID 7 absent from the snapshot makes result true.
            var result = historyLayers.Any(x => !layersMatrix.ContainsKey(x.ID) || !layersMatrix[x.ID].Equals(x.TransformMatrix));
            if (result)
            {
                _uiController.UpdatePresetsPreview();
            }
        }

        private void SetDocumentToLoadingState()
        {
            _uiController.StartHistoryStepChange();
            _document.LayersManager.BeginUpdate();
        }

        public bool SetImageOrientation(MiplWrapper.ImageOrientationEnum imageOrientation)
        {
            // When the orientation already matches, nothing changes and false is returned.
            // Otherwise the new orientation goes to the document, brushes, layers and image size
            // before the UI is told.
            if (_document.FlipRotateImageManager.FlipRotateInfo.GetImageOrientation() == imageOrientation)
                return false;

            _document.FlipRotateImageManager.SetFlipRotateInfo(imageOrientation);
            _document.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo);
            _document.BrushService.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo);
            _document.LayersManager.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo, true);
            _document.ImageStorage.UpdateImageSize(_document.FlipRotateImageManager.FlipRotateInfo);
            _document.FlipRotateImageManager.RaiseUIUpdate();

            return true;
        }

        public bool SetCropDescription(ICropAdjustment cropAdjustment)
        {
            // Two nulls count as unchanged. A crop is applied when there was none or when it
            // differs; this includes a step with no crop while one is set, which passes null to
            // CropImage.
            if (_document.ImageStorage.CropAdjustment == null && cropAdjustment == null)
                return false;

            if (_document.ImageStorage.CropAdjustment == null || !_document.ImageStorage.CropAdjustment.Equals(cropAdjustment))
            {
                _document.CropManager.CropImage(cropAdjustment);
                _document.LayersManager.ForceRenderCurrentState(false); //принудительно именно рисуем сцену для того, чтобы получить актуальные данные для генерации текстур 
                return true;
            }
            return false;
        }

        private void SetDocumentToNormalState(bool orientationChanged)
        {
            _uiController.StopHistoryStepChange();
            // EndUpdate pairs with the BeginUpdate in SetDocumentToLoadingState.
            _document.LayersManager.EndUpdate();

            var currentLayer = _setHistoryStepModel.Result.CurrentLayer;
            if (currentLayer != null)
            {
                // A current layer that differs from the one before the step, or from the one a
                // restored layer made current, is selected. Filter IDs are compared only otherwise.
                if (currentLayer.ID != _currentLayerID || currentLayer.ID != _document.LayersManager.CurrentLayer.ID)
                {
                    _document.LayersManager?.SetCurrentLayer(currentLayer.ID);
                }else
                {
                    // для библиотечного фильтра только изменились значения параметров, но не ИД, поэтому обновились параметры текущего выбранного слоя
                    RaiseFiltersGroupChanged(currentLayer);
                }
            }

            if (orientationChanged)
            {
                _document.LayersManager.UpdatePreviewAndMasksAfterFlipRotate(_document.FlipRotateImageManager.FlipRotateInfo
                    .FlipRotateInfoDifference);
                _document.FlipRotateImageManager.RaiseUIUpdate();
            }
            else
            {
                UpdateMaskPreview();
            }
        }

        private void RaiseFiltersGroupChanged(ILayer currentLayer)
        {
            var filtersIds = currentLayer.FiltersGroup.Filters.Select(x => x.ID).ToList();
            // Except keeps only IDs that were present before and are gone now. Example: before
            // [1,2] and now [1,3] gives [2], so the event fires. Before [1,2] and now [2,1] gives
            // nothing with equal counts, so it is skipped.
            var newFilters = _filtersIds.Except(filtersIds).ToList();

            //нечего обновлять
            if (_filtersIds.Count == filtersIds.Count && !newFilters.Any())
                return;

            _uiController?.RaiseFiltersGroupChanged(currentLayer.ID, currentLayer.FiltersGroup, null);
        }

        private void UpdateMaskPreview()
        {
            //При открытии документа обновляется вообще все.
            if (_isUpdateMasksAndPreviews)
            {
                _document.LayersManager.UpdatePreviewAndMasksAfterFlipRotate(_document.FlipRotateImageManager.FlipRotateInfo
                    .FlipRotateInfoDifference);
            }
            else
            {
                // Only the layouts that the rebuild recorded as needing it get their mask previews
                // refreshed.
                _setHistoryStepModel.Result.UpdateMaskPreviewLayoutList.ForEach(layout =>
                {
                    _document.LayersManager.LayoutMaskUpdate(layout, true, false);
                });
            }
        }

        #endregion
    }
}
