/*
 * Whether a Windows Color System profile setting applies system-wide or only to the current user.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
	internal enum WcsProfileManagementScope : uint
	{
		// ReSharper disable InconsistentNaming
		WCS_PROFILE_MANAGEMENT_SCOPE_SYSTEM_WIDE = 0,
		WCS_PROFILE_MANAGEMENT_SCOPE_CURRENT_USER = 1,
		// ReSharper restore InconsistentNaming
	}
}
