/*
 * The one channel through which a document's managers tell the interface what changed. Changes
 * that the parts listen to go out on the process-wide event aggregator as the Common.Core document
 * and history events or the Common.Infrastructure events of the same meaning. Layer, filter,
 * effect, mask and develop-parameter changes, the current filter and the end of a crop have no
 * aggregator event; they are raised as this controller's own events with the parameter objects
 * that describe them. StartDocumentLoad/StopDocumentLoad and StartHistoryStepChange/
 * StopHistoryStepChange bracket a document load and the application of a history step: the start
 * of a step change is announced, and while either is running the preset previews are not
 * refreshed, because the callers decide at the end whether they are redrawn.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.DataModels.Filters;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.FlipRotateEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Events;

namespace Common.Core.Controllers
{
    public class UIController
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Set between StartDocumentLoad and StopDocumentLoad.
        /// </summary>
        private volatile bool _isDocumentLoading;

        /// <summary>
        /// Set between StartHistoryStepChange and StopHistoryStepChange.
        /// </summary>
        private volatile bool _isHistoryStepChanging;

        #region Events

        public event Action<LayerAddedParameters> LayerAdded;
        public event Action<uint> LayerRemoved;
        public event Action<LayerMovedParameters> LayerMoved;
        public event Action<LayerOpacityChangedParameters> LayerOpacityChanged;
        public event Action<LayerBlendModeChangedParameters> LayerBlendModeChanged;
        public event Action<ILayer> LayerEnabledChanged;
        public event Action<LayerNameChangedParameters> LayerNameChanged;
        public event Action<MaskChangedParameters> LayerMaskChanged;
        public event Action<uint> LayerPreviewImageChanged;
        public event Action<IFilterDTO> CurrentFilterChanged;
        public event Action<FiltersGroupChangedParameters> FiltersGroupChanged;
        public event Action<FilterChangedParameters> FilterChanged;
        public event Action<FilterRemovedParameters> FilterRemoved;
        public event Action<FilterUpdatedParameters> FilterUpdated;
        public event Action<FilterMovedParameters> FilterMoved;
        public event Action<MaskChangedParameters> FilterMaskChanged;
        public event Action<EffectUpdatedParameters> EffectUpdated;
        public event Action<DevelopParametersChangedParameters> DevelopParameterChanged;
        public event Action CropOperationFinished;

        #endregion

        public UIController()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        #region Document load and history step change

        public void StartDocumentLoad()
        {
            _isDocumentLoading = true;
        }

        public void StopDocumentLoad()
        {
            _isDocumentLoading = false;
        }

        /// <summary>
        /// Announces that the current history step is about to change.
        /// </summary>
        public void StartHistoryStepChange()
        {
            _isHistoryStepChanging = true;
            _eventAggregator.GetEvent<CurrentStepChanging>().Publish();
        }

        public void StopHistoryStepChange()
        {
            _isHistoryStepChanging = false;
        }

        #endregion

        #region History

        public void HistoryStepsChanged(IEnumerable<IHistoryStepInfo> list)
        {
            _eventAggregator.GetEvent<StepsChanged>().Publish(list);
        }

        public void HistoryCurrentStepChanged(string currentStepID)
        {
            _eventAggregator.GetEvent<CurrentStepChanged>().Publish(currentStepID);
        }

        public void HistoryUserChangedStep()
        {
            _eventAggregator.GetEvent<UserChangedStep>().Publish();
        }

        #endregion

        #region Document

        public void RaiseImageLoadStateChanged(ImageLoadState state)
        {
            _eventAggregator.GetEvent<ImageLoadStateChanged>().Publish(state);
        }

        public void RaiseDocumentContentChanged()
        {
            _eventAggregator.GetEvent<DocumentContentChangedEvent>().Publish();
        }

        public void RaiseCropOperationFinished()
        {
            CropOperationFinished?.Invoke();
        }

        public void RaiseFlipRotateChanged(FlipRotateInfo flipRotateInfo)
        {
            _eventAggregator.GetEvent<FlipRotateChanged>().Publish(flipRotateInfo);
        }

        public void ImageMappingModeChanged(ImageMappingModes imageMappingMode)
        {
            _eventAggregator.GetEvent<Common.Infrastructure.Events.ImageMappingModeChanged>().Publish(imageMappingMode);
        }

        /// <summary>
        /// Asks the preset list to render its previews again. Skipped while a document loads or a
        /// history step is applied.
        /// </summary>
        public void UpdatePresetsPreview()
        {
            if (_isDocumentLoading || _isHistoryStepChanging)
            {
                return;
            }

            _eventAggregator.GetEvent<PresetsPreviewUpdated>().Publish();
        }

        public void RaiseWorkspacesListChanged()
        {
            _eventAggregator.GetEvent<WorkspacesListChangedEvent>().Publish();
        }

        public void DevelopParametersChanged(double value, DevelopParametersEnum type)
        {
            DevelopParameterChanged?.Invoke(new DevelopParametersChangedParameters(value, type));
        }

        #endregion

        #region Layers

        public void RaiseCurrentLayerChanged(ILayer layer)
        {
            _eventAggregator.GetEvent<CurrentLayerChanged>().Publish(layer);
        }

        public void RaiseCurrentLayoutChanged(ILayout layout)
        {
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Publish(layout);
        }

        public void RaiseLayerAdded(ILayer layer, uint afterLayerID)
        {
            LayerAdded?.Invoke(new LayerAddedParameters(layer, afterLayerID));
        }

        public void RaiseLayerRemoved(uint layerID)
        {
            LayerRemoved?.Invoke(layerID);
        }

        public void RaiseLayerMoved(uint movedLayerID, uint movedOverLayerID)
        {
            LayerMoved?.Invoke(new LayerMovedParameters(movedLayerID, movedOverLayerID));
        }

        public void RaiseLayerOpacityChanged(ILayer layer, double opacity)
        {
            LayerOpacityChanged?.Invoke(new LayerOpacityChangedParameters(layer, opacity));
        }

        public void RaiseLayerBlendModeChanged(ILayer layer, BlendModeEnum blendMode)
        {
            LayerBlendModeChanged?.Invoke(new LayerBlendModeChangedParameters(layer, blendMode));
        }

        public void RaiseLayerEnabledChanged(ILayer layer)
        {
            LayerEnabledChanged?.Invoke(layer);
        }

        public void RaiseLayerNameChanged(uint layerID, string name)
        {
            LayerNameChanged?.Invoke(new LayerNameChangedParameters(layerID, name));
        }

        public void RaiseLayerMaskChanged(uint layerID, BitmapSource mask)
        {
            LayerMaskChanged?.Invoke(new MaskChangedParameters(layerID, mask));
        }

        public void RaiseLayerPreviewImageChanged(uint layerID)
        {
            LayerPreviewImageChanged?.Invoke(layerID);
        }

        #endregion

        #region Filters

        public void RaiseCurrentFilterChanged(IFilterDTO filter)
        {
            CurrentFilterChanged?.Invoke(filter);
        }

        /// <summary>
        /// scrollToFilter names the filter the panel brings into view, or null.
        /// </summary>
        public void RaiseFiltersGroupChanged(uint layerID, IFiltersGroupDTO filtersGroup, IFilterDTO scrollToFilter = null)
        {
            FiltersGroupChanged?.Invoke(new FiltersGroupChangedParameters(layerID, filtersGroup, scrollToFilter));
        }

        public void RaiseFiltersInLayerChanged(ILayer layer)
        {
            _eventAggregator.GetEvent<FiltersInLayerChanged>().Publish(layer);
        }

        public void RaiseFiltersAmountChanged(ILayer layer, double amount)
        {
            _eventAggregator.GetEvent<FiltersAmountChanged>().Publish(new FiltersAmountChangedParameters(layer, amount));
        }

        public void RaiseFilterChanged(ILayer layer, IFilterDTO filter)
        {
            FilterChanged?.Invoke(new FilterChangedParameters(layer, filter));
        }

        public void RaiseFilterRemoved(uint layerID, uint filterID)
        {
            FilterRemoved?.Invoke(new FilterRemovedParameters(layerID, filterID));
        }

        public void RaiseFilterUpdated(uint layerID, IFilterDTO filter)
        {
            FilterUpdated?.Invoke(new FilterUpdatedParameters(layerID, filter));
        }

        public void RaiseFilterMoved(uint layerID, uint movedFilterID, uint movedOverFilterID)
        {
            FilterMoved?.Invoke(new FilterMovedParameters(layerID, movedFilterID, movedOverFilterID));
        }

        public void RaiseFilterMaskChanged(uint filterID, BitmapSource mask)
        {
            FilterMaskChanged?.Invoke(new MaskChangedParameters(filterID, mask));
        }

        /// <summary>
        /// effect is null when only the filter's opacity was previewed.
        /// </summary>
        public void RaiseEffectUpdated(uint layerID, uint filterID, IEffectDTO effect)
        {
            EffectUpdated?.Invoke(new EffectUpdatedParameters(layerID, filterID, effect));
        }

        public void RaiseReinitBrush(uint filterID)
        {
            _eventAggregator.GetEvent<ReinitBrush>().Publish(filterID);
        }

        #endregion
    }
}
