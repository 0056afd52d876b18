/*
 * Drives a dodge/burn brush that paints into the dodge/burn filter of one layer while the tool is
 * active. The constructor subscribes once to filter-change events, which record the target layer
 * and filter. NavigateTo hooks image and aggregator events, then InitBrush finds that filter on
 * the layer, prepares it and creates the brush controller. Strokes and mask commands go to the
 * document's brush service and mask manager, and each change is followed by a layer mask update.
 * History step changes and a matching ReinitBrush event rebuild the brush by cleaning and then
 * initing it. NavigateFrom renders, saves and frees the brush, then unhooks everything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;
using Point = System.Windows.Point;

namespace Common.DodgeBurn.Models
{
    public class DodgeBurnModel : INavigateAware
    {
        #region Fields

        /// <summary>
        /// Public delegate field, not an event; SwitchBrushMode invokes it with the mode that
        /// results from the switch.
        /// </summary>
        public Action<BrushModeEnum> BrushModeChanged;

        protected readonly IEventAggregator _eventAggregator;

        private IImageDocument _imageDocument;

        /// <summary>
        /// Processed rect of the last full image update that was forwarded; partial updates are
        /// forwarded only when their processed rect equals it.
        /// </summary>
        private Rectangle _currentImageRect;

        private BrushSettingWrapper _brushSettings;

        /// <summary>
        /// Set only after InitBrush reaches brush creation; CleanBrush frees resources only while
        /// it is set, so repeated cleans free once.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// Kept on the model so InitBrush can reapply the mode each time the brush is rebuilt.
        /// </summary>
        private BrushModeEnum _brushMode;
        private SubscriptionToken _layoutChangedSubcriptionToken;
        private SubscriptionToken _reinitBrushSubcriptionToken;
        private SubscriptionToken _historyStepChangingSubcriptionToken;
        private IFilterDTO _filterDodgeBurn;
        private ILayer _currentLayer;

        #endregion

        #region Properties

        public event Action CurrentLayoutChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> PartImageCurrentChanged;

        #endregion

        #region Constructors 

        /// <summary>
        /// The filter-change subscription made in Init stays for the model's lifetime, because
        /// NavigateFrom does not remove it.
        /// </summary>
        public DodgeBurnModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _brushSettings = new BrushSettingWrapper();

            Init();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The toolbar flags are published before the null check, so they are set even for a null
        /// document. Pair each call with NavigateFrom, because every call adds handlers and
        /// overwrites the stored tokens.
        /// </summary>
        public void OnNavigateTo(IImageDocument document)
        {
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);

            _imageDocument = document;
            if (_imageDocument == null)
            {
                return;
            }

            _imageDocument.ImageStorage.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _imageDocument.ImageStorage.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;
            _layoutChangedSubcriptionToken = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread);
            _reinitBrushSubcriptionToken = _eventAggregator.GetEvent<ReinitBrush>().Subscribe(OnReinitBrush, ThreadOption.UIThread);
            _historyStepChangingSubcriptionToken = _eventAggregator.GetEvent<CurrentStepChanging>().Subscribe(OnCurrentStepChanging, ThreadOption.UIThread);

            // Relies on _currentLayer and _filterDodgeBurn already having been set by a
            // DodgeBurnLayerFilterChanged event.
            InitBrush();
        }

        public void OnNavigateFrom()
        {
            // Renders the current state while a brush still exists, before it is saved and freed.
            if (_imageDocument?.BrushService?.IsBrushExist() == true)
            {
                _imageDocument.LayersManager.ForceRenderCurrentState(false);
            }

            // Order matters: the brush is saved while its resources still exist, and CleanBrush
            // then frees them.
            SaveBrush();
            CleanBrush();

            if (_imageDocument == null)
            {
                return;
            }

            _imageDocument.ImageStorage.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _imageDocument.ImageStorage.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;
            _imageDocument = null;

            _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedSubcriptionToken);
            _eventAggregator.GetEvent<ReinitBrush>().Unsubscribe(_reinitBrushSubcriptionToken);
            _eventAggregator.GetEvent<CurrentStepChanging>().Unsubscribe(_historyStepChangingSubcriptionToken);
        }

        #endregion

        #region Private methods

        private void Init()
        {
            _eventAggregator.GetEvent<DodgeBurnLayerFilterChanged>().Subscribe(OnDodgeBurnLayerFilterChanged, ThreadOption.UIThread);
        }

        private void OnDodgeBurnLayerFilterChanged(DodgeBurnLayerFilterChangedParameters layerFilter)
        {
            _currentLayer = layerFilter.Layer;
            _filterDodgeBurn = layerFilter.Filter;
        }

        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (imageVary == null)
            {
                return;
            }

            if (_imageDocument == null)
            {
                return;
            }

            // A full update is accepted only when it was processed for exactly the rect that is
            // visible now; updates made for any other rect are dropped.
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() != imageVary.ProcessedRect)
            {
                return;
            }

            _currentImageRect = imageVary.ProcessedRect;
            RaiseImageCurrentChanged(imageVary);
        }

        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            if (imageVary == null)
            {
                return;
            }

            if (_imageDocument == null)
            {
                return;
            }

            // Maps the update rect into the displayed orientation and rejects it if it leaves the
            // zoomed image. For example, with an 800x600 size and Left 700, Width 200, the sum 900
            // exceeds 800, so the update is dropped.
            Size sizeCurrentImage = _imageDocument.ImageStorage.ImageState.GetZoomImageSize();
            Rectangle updateRect =
                MiplFlipRotateHelper.GeVisualUpdateRect(imageVary.UpdateRect, sizeCurrentImage, _imageDocument.ImageStorage.FlipRotateInfo.GetImageOrientation());
            if (sizeCurrentImage.Width < updateRect.Left + updateRect.Width || sizeCurrentImage.Height < updateRect.Top + updateRect.Height ||
                updateRect.Left < 0 || updateRect.Top < 0)
            {
                return;
            }

            // Forwards a partial update only when it belongs to the same processed rect as the
            // last accepted full update.
            if (_currentImageRect == imageVary.ProcessedRect)
            {
                PartImageCurrentChanged?.Invoke(imageVary);
            }
        }

        private void RaiseCurrentLayoutChanged()
        {
            CurrentLayoutChanged?.Invoke();
        }

        private void RaiseImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            _brushSettings = brushSetting;
            _imageDocument.BrushService.SetBrushSetting(brushSetting);
        }

        private void InitBrush()
        {
            // Leaves the brush uninitialized when there is no document or layers manager, or when
            // the recorded layer is no longer among the layers.
            if (_imageDocument == null || _imageDocument.LayersManager == null ||
                !_imageDocument.LayersManager.Layers.Any(l => l.ID == _currentLayer.ID))
            {
                return;
            }

            List<IFilterDTO> dodgeBurnFiltersForLayer = _imageDocument.LayersManager.GetFiltersDodgeBurn(_currentLayer);
            if (dodgeBurnFiltersForLayer == null)
            {
                return;
            }

            // When the recorded filter is not in the layer's list, the first FilterDodgeBurn
            // filter on the layer is adopted instead; with none found, nothing is built.
            if (!dodgeBurnFiltersForLayer.Contains(_filterDodgeBurn))
            {
                // If layer already has DodgeBurn filter than it doesn't have to add new filter. 
                // This filter will change its state towards current operation (Dodge/Burn)
                IFilterDTO dodgeBurnFilterForLayer =
                    dodgeBurnFiltersForLayer.FirstOrDefault(f => f.FilterType == Filters.FilterDodgeBurn);
                if (dodgeBurnFilterForLayer == null)
                {
                    return;
                }

                _filterDodgeBurn = dodgeBurnFilterForLayer;
            }

            _imageDocument.LayersService?.PrepareFilterDodgeBurn(_currentLayer.ID, _filterDodgeBurn.ID);
            var layer = _imageDocument.LayersManager?.GetFilterDodgeBurn(_filterDodgeBurn);
            if (layer == null)
            {
                return;
            }

            // Set before the controller is created so that CleanBrush will later free it.
            _isInited = true;

            _imageDocument.BrushService.CreateMiplBrushController(layer);
            // Reapplies the settings and mode held by the model, so a rebuilt brush keeps the
            // user's choices.
            SetBrushSettings(_brushSettings);
            SetBrushMode(_brushMode);
        }

        private void OnCurrentStepChanging()
        {
            ReinitBrush();
        }

        /// <summary>
        /// The mask commands act on the layer ID the brush service currently targets and then
        /// refresh that layer's mask; CopyMask changes nothing, so it skips the refresh.
        /// </summary>
        public void ClearMask()
        {
            uint idLayer = _imageDocument.BrushService.IDLayer;
            _imageDocument.MaskManager.ClearMask(idLayer);
            UpdateLayerMask(idLayer);
        }

        public void InvertMask()
        {
            uint idLayer = _imageDocument.BrushService.IDLayer;
            _imageDocument.MaskManager.InvertMask(idLayer);

            UpdateLayerMask(idLayer);
        }

        public void FillMask()
        {
            uint idLayer = _imageDocument.BrushService.IDLayer;
            _imageDocument.MaskManager.FillMask(idLayer);

            UpdateLayerMask(idLayer);
        }

        public void CopyMask()
        {
            uint idLayer = _imageDocument.BrushService.IDLayer;
            _imageDocument.MaskManager.CopyMask(idLayer);
        }
        
        public void PasteMask()
        {
            uint idLayer = _imageDocument.BrushService.IDLayer;
            _imageDocument.MaskManager.PasteMask(idLayer);

            UpdateLayerMask(idLayer);
        }

        #region Brush methods

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushMode = brushMode;
            _imageDocument.BrushService.SetBrushMode(brushMode);
        }

        /// <summary>
        /// Toggles between Fill and Clear. Any other mode is left unchanged, but BrushModeChanged
        /// is still raised with it.
        /// </summary>
        public void SwitchBrushMode()
        {
            switch (_brushMode)
            {
                case BrushModeEnum.Fill:
                    _brushMode = BrushModeEnum.Clear;
                    _imageDocument.BrushService.SetBrushMode(_brushMode);
                    break;
                case BrushModeEnum.Clear:
                    _brushMode = BrushModeEnum.Fill;
                    _imageDocument.BrushService.SetBrushMode(_brushMode);
                    break;
            }

            BrushModeChanged?.Invoke(_brushMode);
        }

        public void StartReceiveMask()
        {
            _imageDocument.BrushService.StartReceiveMask();
        }

        public void StopReceiveMask()
        {
            _imageDocument.BrushService.StopReceiveMask();
        }

        /// <summary>
        /// Frees the brush first, resets the filter, then rebuilds the brush so the controller is
        /// tied to the reset filter.
        /// </summary>
        public void Reset()
        {
            CleanBrush();
            _imageDocument.FiltersService.ResetFilter(_filterDodgeBurn, false);
            InitBrush();
        }

        public void StartStroke()
        {
            _imageDocument.BrushService.StartBrush();
        }

        public void StopStroke()
        {
            // The stroke is finished before the mask update so that the update includes it.
            _imageDocument.BrushService.FinishBrush();
            UpdateLayerMask(_imageDocument.BrushService.IDLayer);
        }

        public void Stroke(Point point)
        {
            _imageDocument.BrushService.Stroke(point);
        }

        #endregion

        private void CleanBrush()
        {
            if (!_isInited)
            {
                return;
            }

            _imageDocument?.BrushService?.FreeResources();
            _isInited = false;
        }

        private void SaveBrush()
        {
            ILayersManager layersManager = _imageDocument?.LayersManager;
            layersManager?.LayoutMaskUpdate(_imageDocument.BrushService.IDLayer, false, true);
            _imageDocument?.BrushService?.SaveBrush(_filterDodgeBurn.Name);
        }

        /// <summary>
        /// Any layout change leaves this tool by navigating to the adjustment view.
        /// </summary>
        private void OnCurrentLayoutChanged(ILayout layout)
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ViewAdjustment);
        }

        /// <summary>
        /// Rebuilds only when the event names this model's filter; events for other filters are
        /// ignored.
        /// </summary>
        private void OnReinitBrush(uint filterId)
        {
            if (filterId == _filterDodgeBurn.ID)
            {
                ReinitBrush();
            }
        }

        private void ReinitBrush()
        {
            CleanBrush();
            InitBrush();
        }

        private void UpdateLayerMask(uint layerID)
        {
            _imageDocument.LayersManager.LayoutMaskUpdate(layerID, false, false);
        }

        #endregion
    }
}
