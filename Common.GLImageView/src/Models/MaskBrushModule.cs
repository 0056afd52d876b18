/*
 * The mask brush, the tool of the Brush module. The image view draws with a brush, and each
 * stroke goes to the document's brush service: a press starts the stroke at the point pressed, so
 * a click alone paints a dab, each move adds a point, and the release finishes the stroke and
 * refreshes the layers panel's mask preview. Points stay in the image view's units, as the
 * dodge-and-burn brush takes them. The Brush commands step the size and softness and switch the
 * mode between painting the mask in (Fill) and out (Clear); the brush keeps them from one opening
 * to the next. BrushDone leaves the tool, which saves the strokes as one history step.
 */
using System.Windows;
using Common.ImageView.Enums;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators.Abstract;
using MiplWrapper;

namespace Common.GLImageView.Models
{
	public class MaskBrushModule : MaskToolModule
	{
		#region Fields

		private readonly BrushSettingsModel _brushSettings = new BrushSettingsModel();

		private BrushModeEnum _brushMode = BrushModeEnum.Fill;

		#endregion

		#region Constructors

		public MaskBrushModule()
			: base(NavigationToViewEnum.Brush, ModesCommands?.BrushDone)
		{
			RegisterControlSettings(new ControlSettings
			{
				ControlType = NavigationToViewEnum.DrawingBrush,
				CoordinateSystem = CoordinateSystemEnum.View,
				StartDraw = OnStartDraw,
				Drawing = OnDrawing,
				StopDraw = OnStopDraw,
				IsCanCompare = false,
				IsCanQuickCompare = true,
			});

			_brushSettings.SettingsChanged += OnBrushSettingsChanged;

			ModesCommandManager modesCommands = ModesCommands;
			if (modesCommands != null)
			{
				modesCommands.ChangeBrushMode.ActionExecute = SwitchBrushMode;
			}
		}

		#endregion

		#region Protected methods

		protected override bool HasChanges => BrushService.IsBrushExist();

		protected override void Save()
		{
			BrushService.SaveBrush();
		}

		protected override void OnBrushCreated()
		{
			BrushService.SetBrushSetting(_brushSettings.GetBrushSetting());
			BrushService.SetBrushMode(_brushMode);
		}

		/// <summary>
		/// The softness commands are shared with the dodge-and-burn brush, so they are taken over
		/// each time the tool opens.
		/// </summary>
		protected override void OnEnter()
		{
			ModesCommandManager modesCommands = ModesCommands;
			if (modesCommands != null)
			{
				_brushSettings.JoinCommands(modesCommands.IncreaseBrushSize, modesCommands.DescreaseBrushSize,
					modesCommands.IncreaseBrushSoftness, modesCommands.DescreaseBrushSoftness);
			}

			base.OnEnter();
		}

		#endregion

		#region Private methods

		private void OnStartDraw(Point point)
		{
			if (BrushService == null)
			{
				return;
			}

			BrushService.StartBrush();
			BrushService.Stroke(point);
		}

		private void OnDrawing(Point point)
		{
			BrushService?.Stroke(point);
		}

		/// <summary>
		/// The stroke is finished before the mask preview is refreshed, so the preview includes it.
		/// </summary>
		private void OnStopDraw()
		{
			if (BrushService == null)
			{
				return;
			}

			BrushService.FinishBrush();
			UpdateMask();
		}

		private void OnBrushSettingsChanged(BrushSettingWrapper brushSetting)
		{
			if (IsActive)
			{
				BrushService?.SetBrushSetting(brushSetting);
			}
		}

		private void SwitchBrushMode()
		{
			_brushMode = _brushMode == BrushModeEnum.Fill ? BrushModeEnum.Clear : BrushModeEnum.Fill;

			if (IsActive)
			{
				BrushService?.SetBrushMode(_brushMode);
			}
		}

		#endregion
	}
}
