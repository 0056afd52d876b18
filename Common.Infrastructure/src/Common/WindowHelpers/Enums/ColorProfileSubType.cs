/*
 * Windows Color System profile subtype codes, numbered in order from 0 to 6.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
	internal enum ColorProfileSubType : uint
	{
		/// <summary>
		/// The first four values are the standard ICC rendering intents.
		/// </summary>
		CPST_PERCEPTUAL             = 0x00000000,
		CPST_RELATIVE_COLORIMETRIC  = 0x00000001,
		CPST_SATURATION             = 0x00000002,
		CPST_ABSOLUTE_COLORIMETRIC  = 0x00000003,
		CPST_NONE                   = 0x00000004,
		CPST_RGB_WORKING_SPACE      = 0x00000005,
		CPST_CUSTOM_WORKING_SPACE   = 0x00000006,
	}
}
