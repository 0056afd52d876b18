/*
 * A Win32 point in device pixels.
 */
using System.Runtime.InteropServices;

namespace Common.Infrastructure.Common.WindowHelpers.Types
{
	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;
		public int y;
	}
}
