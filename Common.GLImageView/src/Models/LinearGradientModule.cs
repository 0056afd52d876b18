/*
 * The linear gradient mask, the tool of the GradientMask module (Tools > Gradient): the gradient
 * runs from where the drag starts to where it ends. GradientDone leaves the tool.
 */
using Common.Infrastructure.Enums;

namespace Common.GLImageView.Models
{
	public class LinearGradientModule : GradientModule
	{
		public LinearGradientModule()
			: base(NavigationToViewEnum.GradientMask, ModesCommands?.GradientDone)
		{
		}

		protected override void ApplyGradient(bool isPreview)
		{
			BrushService.ApplyLinearGradient(ViewModel.GetLinearGradientSetting(), isPreview);
		}

		protected override void Save()
		{
			BrushService.SaveLinearGradient();
		}
	}
}
