/*
 * App bar message block; cbSize must hold the marshalled size of the block before each call.
 */
using System;

namespace Common.Infrastructure.Common.WindowHelpers.Types
{
	public struct APPBARDATA
	{
		public Int32 cbSize;
		public IntPtr hWnd;
		public Int32 uCallbackMessage;
		public Int32 uEdge;
		public RECT rc;
		public bool lParam;
	}
}
