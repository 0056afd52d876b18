/*
 * Unicode copy of the Windows DISPLAY_DEVICE record that EnumDisplayDevices fills; cb must be set
 * to its marshalled size first.
 */
using System.Runtime.InteropServices;
using Common.Infrastructure.Common.WindowHelpers.Enums;

namespace Common.Infrastructure.Common.WindowHelpers.Types
{
	[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DisplayDevice
    {
        [MarshalAs (UnmanagedType.U4)]
        public int cb;

        /// <summary>
        /// Each string is a fixed inline buffer, 32 characters here and 128 for the others, so the
        /// struct always has the same size.
        /// </summary>
        [MarshalAs (UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;

        [MarshalAs (UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceString;

        [MarshalAs (UnmanagedType.U4)]
        public DisplayDeviceStateFlags StateFlags;

        [MarshalAs (UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceID;

        [MarshalAs (UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceKey;
    }
}
