/*
 * The dodge-and-burn tool as a module of the editor. It keeps one DodgeBurnModel for the program's
 * lifetime and takes it into the tool when the editor navigates to DodgeBurn and out of it when
 * the editor navigates elsewhere. It registers the image view's settings for the DodgeBurn module:
 * the view draws with a brush, and each stroke it draws goes to the model, which paints it through
 * the document's brush service into the mask of the dodge-and-burn filter. While the tool is open
 * the Brush commands step its brush's size (the dodge-and-burn pair) and softness and switch its
 * mode, and DodgeAndBurnDone leaves it. The subscriptions are weak, so the module must be kept
 * alive by whoever makes it.
 */
using System.Windows;
using Common.Core.Interfaces;
using Common.GLImageView.Models;
using Common.ImageView.Enums;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators.Abstract;
using MiplWrapper;

namespace Common.DodgeBurn.Models
{
    public class DodgeBurnModule : ToolModule
    {
        #region Fields

        private readonly DodgeBurnModel _dodgeBurnModel;
        private readonly BrushSettingsModel _brushSettings = new BrushSettingsModel();

        #endregion

        #region Constructors

        public DodgeBurnModule()
            : base(NavigationToViewEnum.DodgeBurn)
        {
            _dodgeBurnModel = new DodgeBurnModel();

            // Points stay in the image view's units: the brush works on the zoomed render of the
            // part of the image the view shows. Compare and quick compare follow the toolbar flags
            // the model publishes when the tool opens.
            RegisterControlSettings(new ControlSettings
            {
                ControlType = NavigationToViewEnum.DrawingBrush,
                CoordinateSystem = CoordinateSystemEnum.View,
                StartDraw = OnStartDraw,
                Drawing = _dodgeBurnModel.Stroke,
                StopDraw = _dodgeBurnModel.StopStroke,
                IsCanCompare = false,
                IsCanQuickCompare = true,
            });

            _brushSettings.SettingsChanged += OnBrushSettingsChanged;

            ModesCommandManager modesCommands = ModesCommands;
            if (modesCommands != null)
            {
                modesCommands.ChangeDodgeBurnBrushMode.ActionExecute = SwitchBrushMode;
                modesCommands.DodgeAndBurnDone.ActionExecute = Done;
                modesCommands.DodgeAndBurnDone.FunctionCanExecute = CanDone;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// The softness commands are shared with the mask brush, so they are taken over each time
        /// the tool opens; the brush the model makes takes the tool's size and softness.
        /// </summary>
        protected override void OnEnter()
        {
            ModesCommandManager modesCommands = ModesCommands;
            if (modesCommands != null)
            {
                _brushSettings.JoinCommands(modesCommands.IncreaseBrushSizeDnB, modesCommands.DescreaseBrushSizeDnB,
                    modesCommands.IncreaseBrushSoftness, modesCommands.DescreaseBrushSoftness);
            }

            ((INavigateAware)_dodgeBurnModel).OnNavigateTo(Document);
            OnBrushSettingsChanged(_brushSettings.GetBrushSetting());
        }

        protected override void OnLeave()
        {
            ((INavigateAware)_dodgeBurnModel).OnNavigateFrom();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A stroke starts at the point pressed, so a click alone paints a dab.
        /// </summary>
        private void OnStartDraw(Point point)
        {
            _dodgeBurnModel.StartStroke();
            _dodgeBurnModel.Stroke(point);
        }

        /// <summary>
        /// The model keeps the settings for the brushes it makes again.
        /// </summary>
        private void OnBrushSettingsChanged(BrushSettingWrapper brushSetting)
        {
            if (IsActive && Document != null)
            {
                _dodgeBurnModel.SetBrushSettings(brushSetting);
            }
        }

        private void SwitchBrushMode()
        {
            if (IsActive && Document != null)
            {
                _dodgeBurnModel.SwitchBrushMode();
            }
        }

        #endregion
    }
}
