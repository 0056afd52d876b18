/*
 * Payload kinds for optional data, with None at 0 for no payload.
 */
namespace Common.Infrastructure.Enums
{
	public enum OptionalDataTypes
	{
		None            = 0,
		ArrayReal       = 1,
		Image           = 2,
		ArrayParameter  = 3,
		String          = 4,
		NamedString     = 5,
		ColorBalance    = 6,
		Curves          = 7,
		Curve           = 8,
		HSLCurves       = 9,
		GovernorPresetList = 10,
		Lut             = 11,
		Tones           = 12,
		Regions         = 13,
		Memory          = 14,
		MonochromeColors = 15,
		ColorPicker     = 16,
		Perspective     = 17,
		// Names the writers and readers of history steps and presets use for the kinds above:
		// what one writes under a name the other reads under its alias.
		ControlPoints   = ArrayReal,
		CurveParameter  = ArrayReal,
		CurveMap        = ArrayReal,
		VignetteShape   = ArrayReal,
		Texture         = Image,
		IMPTextureParameter = Image,
		HotPixels       = Image,
		NameString      = NamedString,
		NamedStringParameter = NamedString,
		LutTexture      = NamedString,
		// The names the layers manager caches files under: a texture image, shown with a preview,
		// and a file chosen by name (a LUT, a camera profile).
		PreviewImage    = Image,
		ImageFile       = NamedString
	}
}
