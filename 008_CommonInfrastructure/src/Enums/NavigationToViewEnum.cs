/*
 * Views and tool screens to navigate to, with None at 0; the numbers run without gaps from 0 to
 * 20.
 */
namespace Common.Infrastructure.Enums
{
	public enum NavigationToViewEnum
	{
		None        = 0,
		Tutorial    = 1,
		Login       = 2,
		LoadImage   = 3,
		Move        = 4,
		Brush       = 5,
		GradientMask= 6,
		RadialMask  = 7,
		Transform   = 8,
		Clone       = 9,
		Erase       = 10,
        Denoise     = 11,
        Crop        = 12,
		LuminosityMask = 13,
		HDRSelectDialog = 14,
		DodgeBurn = 15,
		SunRays = 16,
        SetOrientation=17,
		Gallery = 18,
		Picker = 19,
		Preview = 20,

	}
}
