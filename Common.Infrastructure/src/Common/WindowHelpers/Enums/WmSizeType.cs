/*
 * wParam values of the WM_SIZE message, saying how the window's size changed.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
	public enum WmSizeType
	{
		// ReSharper disable InconsistentNaming
		SIZE_RESTORED    = 0,
		SIZE_MINIMIZED   = 1,
		SIZE_MAXIMIZED   = 2,
		SIZE_MAXSHOW     = 3,
		SIZE_MAXHIDE     = 4
		// ReSharper restore InconsistentNaming
	}
}
