/*
 * Window placement record, marked serializable so it can be saved; length must hold its marshalled
 * size.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Common.Infrastructure.Common.WindowHelpers.Types
{
	[Serializable]
	[StructLayout (LayoutKind.Sequential)]
	public struct WINDOWPLACEMENT
	{
		public int      length;
		public int      flags;
		public int      showCmd;
		public POINT    minPosition;
		public POINT    maxPosition;
		public RECT     normalPosition;
	}
}
