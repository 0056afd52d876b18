/*
 * The display's scale: its logical pixels per inch over the 96 of 100 %, read through GDI.
 */
using System;
using System.Runtime.InteropServices;
using Common.Infrastructure.Common.WindowHelpers.Enums;

namespace Common.Infrastructure.Common
{
    public static class MonitorInfo
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, DeviceCap nIndex);

        public static double ScaleDpi
        {
            get
            {
                // A null window handle gives the device context of the whole screen, so the value
                // describes the screen rather than any one window.
                var hdc = GetDC(IntPtr.Zero);
                try
                {
                    // Dividing by 96.0 keeps the fraction: 144 logical pixels per inch gives 1.5,
                    // while integer division would give 1.
                    return GetDeviceCaps(hdc, DeviceCap.LOGPIXELSX) / 96.0;
                }
                finally
                {
                    // The screen context is released in finally on every read of the property.
                    ReleaseDC(IntPtr.Zero, hdc);
                }
            }
        }
    }
}
