/*
 * Data of the WM_GETMINMAXINFO message; a handler edits these points in place to limit the
 * window's size.
 */
using System.Runtime.InteropServices;

namespace Common.Infrastructure.Common.WindowHelpers.Types
{
	[StructLayout (LayoutKind.Sequential)]
	public struct MINMAXINFO
	{
		public POINT ptReserved;
        public POINT ptMaxSize;
		public POINT ptMaxPosition;
		public POINT ptMinTrackSize;
		public POINT ptMaxTrackSize;
	}
}
