/*
 * GetDeviceCaps indexes for a display's horizontal and vertical logical pixels per inch.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
	public enum DeviceCap : int
	{
		// ReSharper disable InconsistentNaming
		LOGPIXELSX  = 88,
		LOGPIXELSY  = 90
		// ReSharper restore InconsistentNaming
	}
}
