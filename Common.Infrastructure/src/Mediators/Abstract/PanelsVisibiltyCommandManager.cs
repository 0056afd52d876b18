/*
 * Declares the relays that toggle panels and overlays and change the canvas background, all
 * supplied by a derived manager. The visibility relays carry no argument, so each handler must
 * work out the new state from its own state.
 */
using System.Windows.Media;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class PanelsVisibiltyCommandManager
    {
        #region Panels

        public abstract CommandMediator PanelsVisibilityChange { get; protected set; }

        public abstract CommandMediator PresetsPanelVisibilityChange { get; protected set; }

        public abstract CommandMediator RightPanelVisibilityChange { get; protected set; }

        public abstract CommandMediator LeftPanelVisibilityChange { get; protected set; }

        public abstract CommandMediator LayersPanelVisibilityChange { get; protected set; }

        public abstract CommandMediator HistoharmPanelVisibilityChange { get; protected set; }

        public abstract CommandMediator ImageInfoVisibilityChange { get; protected set; }

        public abstract CommandMediator HSLSetHueVisible { get; protected set; }

        public abstract CommandMediator HSLSetSaturationVisible { get; protected set; }

        public abstract CommandMediator HSLSetLuminanceVisible { get; protected set; }

        /// <summary>
        /// Carries a WPF SolidColorBrush to the action, which is the only reason
        /// System.Windows.Media is imported here.
        /// </summary>
        public abstract ParametricCommandMediator<SolidColorBrush> ChangeBackground { get; protected set; }
        #endregion
    }
}
