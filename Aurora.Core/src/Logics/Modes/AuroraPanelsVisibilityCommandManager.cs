/*
 * Holds the mediators for panel visibility toggles, the HSL hue, saturation and luminance
 * visibility switches, and background changes, each overriding a PanelsVisibiltyCommandManager
 * property. Every getter builds its mediator on first read and returns that same object
 * afterwards. The control that raises a toggle and the view that reacts to it therefore share one
 * instance without either of them creating it. The class declares no constructor, so it has the
 * default public one and can be created from any assembly. The background change keeps the
 * chosen colour in CommonSettings, which announces it.
 */
using System.Windows.Media;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;
using Common.Infrastructure.Settings;

namespace Aurora.Core.Logics.Modes
{
    public class AuroraPanelsVisibilityCommandManager : PanelsVisibiltyCommandManager
    {
        #region Mediate commands

        /// <summary>
        /// All fields start null and are filled by the first read of their property or by the
        /// protected setter; a value stored through the setter replaces the lazily created one for
        /// every later reader.
        /// </summary>
        private CommandMediator _panelsVisibility;
        private CommandMediator _presetsVisibility;
        private CommandMediator _leftPanelVisibility;
        private CommandMediator _rightPanelVisibility;
        private CommandMediator _layersPanelVisibility;
        private CommandMediator _histogramPanelVisibility;
        private CommandMediator _imageinfoVisibility;
        private CommandMediator _hslSetHueVisible;
        private CommandMediator _hslSetSaturationVisible;
        private CommandMediator _hslSetLuminanceVisible;
        /// <summary>
        /// Typed for a WPF SolidColorBrush, so the new background brush travels with the command
        /// rather than through separate shared state.
        /// </summary>
        private ParametricCommandMediator<SolidColorBrush> _changeBackground;

        #endregion



        /// <summary>
        /// PanelsVisibilityChange has its own mediator, separate from the left, right, presets and
        /// other panel mediators, so invoking it reaches only the handlers registered on it and not
        /// those of the individual panels.
        /// </summary>
        public override CommandMediator PanelsVisibilityChange
        {
            get { return _panelsVisibility ?? (_panelsVisibility = new CommandMediator()); }
            protected set { _panelsVisibility = value; }
        }

        public override CommandMediator PresetsPanelVisibilityChange
        {
            get { return _presetsVisibility ?? (_presetsVisibility = new CommandMediator()); }
            protected set { _presetsVisibility = value; }
        }

        public override CommandMediator LeftPanelVisibilityChange
        {
            get { return _leftPanelVisibility ?? (_leftPanelVisibility = new CommandMediator()); }
            protected set { _leftPanelVisibility = value; }
        }

        public override CommandMediator RightPanelVisibilityChange
        {
            get { return _rightPanelVisibility ?? (_rightPanelVisibility = new CommandMediator()); }
            protected set { _rightPanelVisibility = value; }
        }

        public override CommandMediator LayersPanelVisibilityChange
        {
            get { return _layersPanelVisibility ?? (_layersPanelVisibility = new CommandMediator()); }
            protected set { _layersPanelVisibility = value; }
        }

        /// <summary>
        /// Returns the mediator kept in _histogramPanelVisibility; the property name matches the
        /// base class declaration, and renaming it here alone would break the override.
        /// </summary>
        public override CommandMediator HistoharmPanelVisibilityChange
        {
            get { return _histogramPanelVisibility ?? (_histogramPanelVisibility = new CommandMediator()); }
            protected set { _histogramPanelVisibility = value; }
        }

        public override CommandMediator ImageInfoVisibilityChange
        {
            get { return _imageinfoVisibility ?? (_imageinfoVisibility = new CommandMediator()); }
            protected set { _imageinfoVisibility = value; }
        }

        public override CommandMediator HSLSetHueVisible
        {
            get { return _hslSetHueVisible ?? (_hslSetHueVisible = new CommandMediator()); }
            protected set { _hslSetHueVisible = value; }
        }

        public override CommandMediator HSLSetSaturationVisible
        {
            get { return _hslSetSaturationVisible ?? (_hslSetSaturationVisible = new CommandMediator()); }
            protected set { _hslSetSaturationVisible = value; }
        }

        public override CommandMediator HSLSetLuminanceVisible
        {
            get { return _hslSetLuminanceVisible ?? (_hslSetLuminanceVisible = new CommandMediator()); }
            protected set { _hslSetLuminanceVisible = value; }
        }

        public override ParametricCommandMediator<SolidColorBrush> ChangeBackground
        {
            get { return _changeBackground ?? (_changeBackground = new ParametricCommandMediator<SolidColorBrush> { ActionExecute = color => CommonSettings.Instance.SetSelectedBackgroundColor(color) }); }
            protected set { _changeBackground = value; }
        }
    }
}
