/*
 * A Win32 rectangle in device pixels, by its edges.
 */
using System.Runtime.InteropServices;

namespace Common.Infrastructure.Common.WindowHelpers.Types
{
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}
}
