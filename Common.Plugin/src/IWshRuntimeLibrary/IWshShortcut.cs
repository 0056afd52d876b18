/*
 * COM interop declaration of the Windows Script Host shortcut interface, letting
 * GetShortcutTargetPath cast the object from WshShell.CreateShortcut and read TargetPath.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

namespace IWshRuntimeLibrary
{
	/// <summary>
	/// TypeIdentifier with ComImport declares a local type matched to the COM interface by its
	/// GUID; member order and DispId values must match that interface, so keep them unchanged.
	/// </summary>
	[TypeIdentifier("f935dc23-1cf0-11d0-adb9-00c04fd58a0b", "IWshRuntimeLibrary.IWshShortcut")]
	[ComImport]
	[DefaultMember("FullName")]
	[Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
	public interface IWshShortcut
	{
		[DispId(0)]
		string FullName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(0)]
			get;
		}

		void _VtblGap1_9();

		[DispId(1005)]
		string TargetPath
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(1005)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1005)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}
}
