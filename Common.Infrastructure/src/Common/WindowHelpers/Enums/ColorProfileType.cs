/*
 * Windows Color System profile kinds, stored as uint so that a member can be cast straight to an
 * unsigned native argument.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
	internal enum ColorProfileType : uint
	{
		/// <summary>
		/// ICC profile
		/// </summary>
		CPT_ICC = 0,

		/// <summary>
		/// Device model profile
		/// </summary>
		CPT_DMP = 1,

		/// <summary>
		/// Color appearance model profile
		/// </summary>
		CPT_CAMP = 2,

		/// <summary>
		/// Gamut map model profile
		/// </summary>
		CPT_GMMP = 3
	}
}
