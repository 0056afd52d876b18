/*
 * Managed copy of the Windows Tool Help process snapshot entry. With no StructLayout attribute it
 * uses sequential layout and ANSI strings.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Infrastructure.Common.ProcessHelper.Types
{
	// ReSharper disable once InconsistentNaming
	internal struct PROCESSENTRY32
	{
		public UInt32    dwSize;
		public UInt32    cntUsage;
		public UInt32    th32ProcessID;
		public IntPtr    th32DefaultHeapID;
		public UInt32    th32ModuleID;
		public UInt32    cntThreads;
		public UInt32    th32ParentProcessID;
		public Int32     pcPriClassBase;
		public UInt32    dwFlags;

		/// <summary>
		/// Fixed inline buffer of 260 characters that holds the executable name.
		/// </summary>
		[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szExeFile;
	}
}
