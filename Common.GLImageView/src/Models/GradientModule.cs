/*
 * A gradient mask tool: the linear and the radial gradient. A drag on the image sets the gradient
 * through the document's brush service on the current layout's mask, previewed while the pointer
 * moves and set when it is released, after which the layers panel's mask preview follows. Each new
 * drag replaces the gradient. The tool's Done command leaves it, which saves the gradient as one
 * history step when one was set; a newly chosen layout starts without one.
 */
using Common.GLImageView.ViewModels;
using Common.ImageView.Enums;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators.Base;

namespace Common.GLImageView.Models
{
	public abstract class GradientModule : MaskToolModule
	{
		#region Constructors

		/// <summary>
		/// The image view hands the drag's points over in image coordinates and does not pan while
		/// it draws.
		/// </summary>
		protected GradientModule(NavigationToViewEnum module, CommandMediator doneCommand)
			: base(module, doneCommand)
		{
			ViewModel = new GradientViewModel();
			ViewModel.GradientChanged += OnGradientChanged;

			RegisterControlSettings(new ControlSettings
			{
				ControlType = NavigationToViewEnum.DrawingArea,
				CoordinateSystem = CoordinateSystemEnum.Image,
				StartDraw = ViewModel.StartDraw,
				Drawing = ViewModel.Drawing,
				StopDraw = ViewModel.StopDraw,
				IsCanCompare = false,
				IsCanQuickCompare = true,
			});
		}

		#endregion

		#region Properties

		public GradientViewModel ViewModel { get; }

		protected override bool HasChanges => ViewModel.IsApplied;

		#endregion

		#region Protected methods

		/// <summary>
		/// Sets the view model's gradient through the brush service.
		/// </summary>
		protected abstract void ApplyGradient(bool isPreview);

		protected override void OnBrushCreated()
		{
			ViewModel.Reset();
		}

		#endregion

		#region Private methods

		private void OnGradientChanged(bool isPreview)
		{
			if (!IsActive || BrushService == null)
			{
				return;
			}

			ApplyGradient(isPreview);
			if (!isPreview)
			{
				UpdateMask();
			}
		}

		#endregion
	}
}
