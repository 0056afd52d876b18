/*
 * COM interop declaration of the Windows Script Host shell object, so that `new WshShell()`
 * creates it and CreateShortcut hands back the shortcut object that IWshShortcut reads. Calls go
 * through IDispatch by DispId, so only the member the program calls is declared.
 */
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
	[ComImport]
	[Guid("F935DC21-1CF0-11D0-ADB9-00C04FD58A0B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IWshShell
	{
		[DispId(1002)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object CreateShortcut([In] [MarshalAs(UnmanagedType.BStr)] string PathLink);
	}

	/// <summary>
	/// The shell object's default interface; CoClass lets the code create it with new.
	/// </summary>
	[ComImport]
	[Guid("41904400-BE18-11D3-A28B-00104BD35090")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[CoClass(typeof(WshShellClass))]
	public interface WshShell : IWshShell
	{
	}

	[ComImport]
	[Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")]
	[ClassInterface(ClassInterfaceType.None)]
	public class WshShellClass
	{
	}
}
