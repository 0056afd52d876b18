/*
 * The radial gradient mask, the tool of the RadialMask module (Tools > Radial): the gradient is
 * centred where the drag starts and reaches where it ends. RadialDone leaves the tool.
 */
using Common.Infrastructure.Enums;

namespace Common.GLImageView.Models
{
	public class RadialGradientModule : GradientModule
	{
		public RadialGradientModule()
			: base(NavigationToViewEnum.RadialMask, ModesCommands?.RadialDone)
		{
		}

		protected override void ApplyGradient(bool isPreview)
		{
			BrushService.ApplyRadialGradient(ViewModel.GetRadialGradientSetting(), isPreview);
		}

		protected override void Save()
		{
			BrushService.SaveRadialGradient();
		}
	}
}
