/*
 * Connects the filters panel to the current document. It hears the document's filter, effect,
 * group and mask changes, and a filter switched on or off or faded, from the document's
 * UIController and the application-wide menu commands (collapse, expand, reset all, save as
 * look, the HSL view switches) and hands each to the delegate its owner assigned. A new
 * document is hooked when NewDocumentCreated arrives, and its current layer's group is then
 * announced; LoadNewGroup re-announces the group for a rebuild. Changes that arrive on another
 * thread are passed to the thread that made the model. The lens correction, reset-all and
 * selection requests act on the current layer of the current document.
 */
using System;
using System.Threading;
using System.Windows.Media.Imaging;
using Aurora.Core.Documents;
using Common.Core.Controllers;
using Common.Core.DataModels.Filters;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Prism.Events;

namespace Aurora.Filters.Models
{
    /// <summary>
    /// One instance passes every filter change to its owner through public delegate fields. The
    /// owner assigns these after construction, and the ?.Invoke calls skip any that are left null.
    /// </summary>
    public class FiltersGroupModel
    {
        #region Delegates
        /// <summary>
        /// These are fields, not events: assigning one again replaces the earlier handler instead
        /// of adding to it. This one receives the layer ID and that layer's filters group.
        /// </summary>
        public Action<uint, IFiltersGroupDTO> FiltersGroupChanged;
        public Action<IFilterDTO> FilterUpdated;
        public Action<IFilterDTO> FilterChanged;
        /// <summary>
        /// Receives the layer ID, the filter ID and the effect, passed on unchanged from
        /// EffectUpdatedParameters.
        /// </summary>
        public Action<uint, uint, IEffectDTO> EffectUpdated;
        /// <summary>
        /// Receives the layer ID and the mask image, taken from MaskChangedParameters.IdLayer and
        /// Image.
        /// </summary>
        public Action<uint, BitmapSource> FilterMaskChanged;
        /// <summary>
        /// Raised by OnLoadNewGroup with only the current layer's group. FiltersGroupChanged also
        /// carries the layer ID.
        /// </summary>
        public Action<IFiltersGroupDTO> ReinitFiltersGroup;
        /// <summary>
        /// These seven carry menu commands with no arguments. The first four come from aggregator
        /// events and the three HSL ones from the panels command mediator.
        /// </summary>
        public Action CreateNewPreset;
        public Action CollapseAll;
        public Action ExpandAll;
        public Action ResetAll;
        public Action HSLSetHueVisible;
        public Action HSLSetSaturationVisible;
        public Action HSLSetLuminanceVisible;
        #endregion

        #region Fields
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Captured at construction. OnOwnerThread compares the current context with it to decide
        /// whether to run a document change at once or post it.
        /// </summary>
        private readonly SynchronizationContext _context;
        /// <summary>
        /// Replaced only by SetDocument, first from the constructor and then on each
        /// NewDocumentCreated.
        /// </summary>
        private IImageDocument _document;
        /// <summary>
        /// Kept so SetDocument can unhook the previous document's handlers before it hooks the new
        /// ones. It is null when the document is not an AuroraImageDocument.
        /// </summary>
        private UIController _uiController;
        #endregion

        #region Properties
        /// <summary>
        /// While set, picking a filter makes it the current layout, as the mask tools need.
        /// </summary>
        public bool IsFilterSelectionEnabled { get; set; }
        #endregion

        #region Constructors
        public FiltersGroupModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // This is null on a thread without a synchronization context. In that case
            // OnOwnerThread runs every change at once on the thread that raised it.
            _context = SynchronizationContext.Current;

            // ThreadOption.UIThread makes Prism deliver these handlers on the UI thread, whichever
            // thread publishes.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LoadNewGroup>().Subscribe(OnLoadNewGroup, ThreadOption.UIThread);
            // Lambdas forward the command events, so each delegate field is read when the event is
            // published. A delegate the owner assigns after construction therefore still receives
            // them.
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.CreateNewPreset>().Subscribe(() => CreateNewPreset?.Invoke(), ThreadOption.UIThread);
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.CollapseAll>().Subscribe(() => CollapseAll?.Invoke(), ThreadOption.UIThread);
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.ExpandAll>().Subscribe(() => ExpandAll?.Invoke(), ThreadOption.UIThread);
            _eventAggregator.GetEvent<Common.Infrastructure.Events.FiltersCommandEvents.ResetAll>().Subscribe(() => ResetAll?.Invoke(), ThreadOption.UIThread);

            // The HSL view commands come through these action slots instead of the aggregator.
            // Each lambda reads its delegate field only when it runs.
            var panels = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands;
            panels.HSLSetHueVisible.ActionExecute = () => HSLSetHueVisible?.Invoke();
            panels.HSLSetSaturationVisible.ActionExecute = () => HSLSetSaturationVisible?.Invoke();
            panels.HSLSetLuminanceVisible.ActionExecute = () => HSLSetLuminanceVisible?.Invoke();

            // Hooks whatever document is already current, so changes flow before any
            // NewDocumentCreated arrives. Unlike OnNewDocumentCreated, it does not announce the
            // group.
            SetDocument(AuroraImageDocumentContainer.Instance.CurrentImageDocument);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Publishes to the aggregator. WhiteBalanceContainer publishes the same event itself when
        /// it turns the picker on.
        /// </summary>
        public void RaisePickerFilterChanged(IFilterDTO filter)
        {
            _eventAggregator.GetEvent<PickerFilterChanged>().Publish(filter);
        }

        /// <summary>
        /// Acts by layer name, not by the current layer's ID. Nothing happens without a document or
        /// a filters service.
        /// </summary>
        public void ResetAllFilters(string layerName)
        {
            _document?.FiltersService?.ResetAllFilters(layerName);
        }

        public void SelectFilter(IFilterDTO filter)
        {
            // When selection is off the call is dropped, so FilterModel.Select has no effect
            // unless the owner has set IsFilterSelectionEnabled.
            if (IsFilterSelectionEnabled)
            {
                _document?.FiltersService?.SelectedFilter(filter);
            }
        }

        public IFilterDTO GetLensCorrectionFilter()
        {
            // Returns null when there is no document, layers service or current layer. A non-null
            // layer means both were present, so LayersService is dereferenced directly.
            var layer = GetCurrentLayer();
            return layer == null ? null : _document.LayersService.GetLensCorrectionFilter(layer.ID);
        }

        public IFilterDTO GetOrCreateLensCorrectionFilter()
        {
            var layer = GetCurrentLayer();
            // Uses the same guards as GetLensCorrectionFilter and returns null when there is no
            // current layer.
            return layer == null ? null : _document.LayersService.GetOrCreateLensCorrectionFilter(layer.ID);
        }

        public bool IsCanContainLensCorrectionFilter()
        {
            var layer = GetCurrentLayer();
            // Returns false, not an exception, when there is no current layer.
            return layer != null && _document.LayersService.IsCanContainLensCorrectionFilter(layer.ID);
        }

        public void SetAllFilterDisableForExtraFilter()
        {
            // This method and its enable counterpart each act on whichever layer is current at the
            // time of the call.
            var layer = GetCurrentLayer();
            if (layer != null)
            {
                _document.LayersService.SetAllFilterDisableForExtraFilter(layer.ID);
            }
        }

        public void SetAllFilterEnableForExtraFilter()
        {
            var layer = GetCurrentLayer();
            if (layer != null)
            {
                _document.LayersService.SetAllFilterEnableForExtraFilter(layer.ID);
            }
        }
        #endregion

        #region Private methods
        private ILayer GetCurrentLayer()
        {
            return _document?.LayersService?.GetCurrentLayer();
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            SetDocument(document);

            // The group is announced only after SetDocument has hooked the new controller. With no
            // current layer, nothing is announced.
            var layer = GetCurrentLayer();
            if (layer != null)
            {
                FiltersGroupChanged?.Invoke(layer.ID, layer.FiltersGroup);
            }
        }

        private void OnLoadNewGroup()
        {
            var layer = GetCurrentLayer();
            if (layer != null)
            {
                // Runs directly from the aggregator on the UI thread, not through OnOwnerThread.
                ReinitFiltersGroup?.Invoke(layer.FiltersGroup);
            }
        }

        private void SetDocument(IImageDocument document)
        {
            // Unhooking first stops a previous document's controller from feeding this model.
            // Passing the same document again unhooks and rehooks its handlers, so each stays
            // attached once.
            if (_uiController != null)
            {
                _uiController.FiltersGroupChanged -= OnFiltersGroupChanged;
                _uiController.FilterUpdated -= OnFilterUpdated;
                _uiController.FilterChanged -= OnFilterChanged;
                _uiController.EffectUpdated -= OnEffectUpdated;
                _uiController.FilterMaskChanged -= OnFilterMaskChanged;
            }

            _document = document;
            // Only an AuroraImageDocument supplies a UIController here. For any other document, or
            // null, _document is still set but no change events arrive.
            _uiController = (document as AuroraImageDocument)?.UIController;

            if (_uiController != null)
            {
                _uiController.FiltersGroupChanged += OnFiltersGroupChanged;
                _uiController.FilterUpdated += OnFilterUpdated;
                _uiController.FilterChanged += OnFilterChanged;
                _uiController.EffectUpdated += OnEffectUpdated;
                _uiController.FilterMaskChanged += OnFilterMaskChanged;
            }
        }

        private void OnFiltersGroupChanged(FiltersGroupChangedParameters parameters)
        {
            // Each controller handler captures its parameters in a lambda and passes it to
            // OnOwnerThread. When a context was captured, the owner's delegate therefore runs on
            // that context.
            OnOwnerThread(() => FiltersGroupChanged?.Invoke(parameters.LayerID, parameters.FiltersGroup));
        }

        private void OnFilterUpdated(FilterUpdatedParameters parameters)
        {
            OnOwnerThread(() => FilterUpdated?.Invoke(parameters.Filter));
        }

        private void OnFilterChanged(FilterChangedParameters parameters)
        {
            OnOwnerThread(() => FilterChanged?.Invoke(parameters.Filter));
        }

        private void OnEffectUpdated(EffectUpdatedParameters parameters)
        {
            OnOwnerThread(() => EffectUpdated?.Invoke(parameters.LayerID, parameters.FilterID, parameters.Effect));
        }

        private void OnFilterMaskChanged(MaskChangedParameters parameters)
        {
            OnOwnerThread(() => FilterMaskChanged?.Invoke(parameters.IdLayer, parameters.Image));
        }

        /// <summary>
        /// Runs at once on the owner's thread, or when the model was made on a thread without a
        /// synchronization context; otherwise it is posted there, in order.
        /// </summary>
        private void OnOwnerThread(Action action)
        {
            // Example: for a model made on the UI thread, a FilterUpdated raised on a worker
            // thread finds Current different from _context and is posted. The same event raised on
            // the UI thread runs inline.
            if (_context == null || SynchronizationContext.Current == _context)
            {
                action();
            }
            else
            {
                // Post returns at once, so the raising thread does not wait for the owner's
                // delegate to finish.
                _context.Post(_ => action(), null);
            }
        }
        #endregion
    }
}
