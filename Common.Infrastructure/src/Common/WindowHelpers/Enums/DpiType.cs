/*
 * Monitor DPI kinds, matching the values GetDpiForMonitor accepts.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
	public enum DpiType
	{
		Effective   = 0,
		Angular     = 1,
		Raw         = 2,
	}
}
