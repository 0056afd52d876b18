/*
 * Backs the View menu: zoom, fit, compare, full screen, background colour, clipping display, and
 * the show/hide toggles for the layers, histogram, image info, presets and right panels. Zoom,
 * compare and full screen go to the mediator's content commands, panel toggles and the background
 * change go to its panel-visibility commands, and clipping goes to its tools commands. Wherever
 * the menu asks whether an item is enabled, the answer is the matching command's CanExecute. The
 * only state is the cached mediator, and the only notification is EnabledViewsChanged. That
 * notification is raised on every module switch so the menu re-queries all its GetCan methods.
 */
using System;
using System.Windows.Media;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Localizer.Helpers;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class ViewMenuModel
    {
        /// <summary>
        /// Set once in Init from the command mediator container and shared by every action and
        /// query below.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;
        #region Private Fields

        protected readonly IEventAggregator _eventAggregator;

        #endregion Private Fields


        /// <summary>
        /// These properties are expression-bodied, so the translation runs on every read rather
        /// than once. Each pair gives the show and hide captions for one toggle item.
        /// </summary>
        internal string SHOW_LAYERS_PANEL => "Show Layers".Translate();

        internal string HIDE_LAYERS_PANEL => "Hide Layers".Translate();

        internal string SHOW_HISTOGRAM_PANEL => "Show Historgam".Translate();

        internal string HIDE_HISTOGRAM_PANEL => "Hide Historgam".Translate();

        internal string SHOW_IMAGEINFO_PANEL => "Show Image Info".Translate();

        internal string HIDE_IMAGEINFO_PANEL => "Hide Image Info".Translate();

        internal string SHOW_PRESETS_PANEL => "Show Aurora HDR Looks Panel".Translate();

        internal string HIDE_PRESETS_PANEL => "Hide Aurora HDR Looks Panel".Translate();

        internal string SHOW_TOOLBAR => "Show Panel".Translate();

        internal string HIDE_TOOLBAR => "Hide Panel".Translate();

        internal string SHOW_ALL_TOOLBARS => "Show All Panels".Translate();

        internal string HIDE_ALL_TOOLBARS => "Hide All Panels".Translate();

        #region Public Methods

        public ViewMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        /// <summary>
        /// Raised with no data on each module switch. The model does not say which items changed,
        /// so a handler re-reads every GetCan method.
        /// </summary>
        public System.Action EnabledViewsChanged;


        private void Init()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationModuleChanged, ThreadOption.UIThread);

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        /// <summary>
        /// The module value is not used; enablement comes entirely from the commands' CanExecute.
        /// </summary>
        private void OnNavigationModuleChanged(NavigationToViewEnum obj)
        {
            EnabledViewsChanged?.Invoke();
        }

        public void FitToScreen()
        {
            // FitToScreen, Zoom100, ZoomIn and ZoomOut each execute the content command of the
            // same name. Their GetCan counterparts query that same command.
            _mediatorContainer.ContentCommands.FitToScreen.Execute();
        }

        public void Zoom100()
        {
            _mediatorContainer.ContentCommands.Zoom100.Execute();
        }

        public void ZoomIn()
        {
            _mediatorContainer.ContentCommands.ZoomIn.Execute();
        }

        public void ZoomOut()
        {
            _mediatorContainer.ContentCommands.ZoomOut.Execute();
        }

        public bool GetCanFitToScreen()
        {
            return _mediatorContainer.ContentCommands.FitToScreen.CanExecute();
        }

        public bool GetCanZoom100()
        {
            return _mediatorContainer.ContentCommands.Zoom100.CanExecute();
        }

        public bool GetCanZoomIn()
        {
            return _mediatorContainer.ContentCommands.ZoomIn.CanExecute();
        }

        public bool GetCanZoomOut()
        {
            return _mediatorContainer.ContentCommands.ZoomOut.CanExecute();
        }

        /// <summary>
        /// Compare goes through the content commands, like the zoom items.
        /// </summary>
        public void Compare()
        {
            _mediatorContainer.ContentCommands.Compare.Execute();
        }

        /// <summary>
        /// Runs the panel-visibility change command that covers all panels. No direction is passed,
        /// so whether panels end up shown or hidden depends on that command.
        /// </summary>
        public void HideAllToolbars()
        {
            _mediatorContainer.PanelsVisibilityCommands.PanelsVisibilityChange.Execute();
        }

        public bool GetCanHideAllToolbars()
        {
            return _mediatorContainer.PanelsVisibilityCommands.PanelsVisibilityChange.CanExecute();
        }

        public void FullScreenView()
        {
            _mediatorContainer.ContentCommands.FullScreen.Execute();
        }

        public bool GetCanFullScreenView()
        {
            return _mediatorContainer.ContentCommands.FullScreen.CanExecute();
        }

        /// <summary>
        /// Each ShowHide item executes one command and its GetCan method queries that same command.
        /// The menu therefore cannot ask for a specific shown or hidden state.
        /// </summary>
        public void ShowHidePresetsPanel()
        {
            _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHidePresetsPanel()
        {
            return _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.CanExecute();
        }

        public void ShowHideRightPanel()
        {
            _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHideRightPanel()
        {
            return _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.CanExecute();
        }

        public void ShowHideLayersPanel()
        {
            _mediatorContainer.PanelsVisibilityCommands.LayersPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHideLayersPanel()
        {
            return _mediatorContainer.PanelsVisibilityCommands.LayersPanelVisibilityChange.CanExecute();
        }

        public void ShowHideHistogram()
        {
            _mediatorContainer.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHideHistogram()
        {
            return _mediatorContainer.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.CanExecute();
        }

        /// <summary>
        /// The brush is handed to the change-background command unchanged, as its parameter.
        /// </summary>
        public void ChangeBackground(SolidColorBrush color)
        {
            _mediatorContainer.PanelsVisibilityCommands.ChangeBackground.Execute(color);
        }

        public void ShowHideImageInfo()
        {
            _mediatorContainer.PanelsVisibilityCommands.ImageInfoVisibilityChange.Execute();
        }

        public bool GetCanShowHideImageInfo()
        {
            return _mediatorContainer.PanelsVisibilityCommands.ImageInfoVisibilityChange.CanExecute();
        }

        /// <summary>
        /// Clipping is toggled through the tools commands, not the content or panel commands used
        /// by the other View items.
        /// </summary>
        public void ShowClipping()
        {
            _mediatorContainer.ToolsCommands.ShowHideClipping.Execute();
        }

        #endregion Public Methods
    }
}
