/*
 * Finds a process's parent by walking a Toolhelp snapshot of processes through kernel32 calls,
 * then looks up the parent id among the live processes.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Linq;

namespace Common.Infrastructure.Common.ProcessHelper
{
    public static class ProcessHelper
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateToolhelp32Snapshot(UInt32 dwFlags, UInt32 th32ProcessID);

        [DllImport("kernel32.dll")]
        static extern bool Process32First(IntPtr hSnapshot, ref Types.PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll")]
        static extern bool Process32Next(IntPtr hSnapshot, ref Types.PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// A function for getting parent process fo the given process.
        /// </summary>
        /// <param name="process">The process that we want to get parent.</param>
        /// <returns>
        /// A Process or null if the funtion fails to found parent
        /// </returns>
        public static Process ParentProcess(this Process process)
        {
            var parentPid = 0;
            var processId = process.Id;
            var hSnapshot = CreateToolhelp32Snapshot(2, 0);
            if (hSnapshot == IntPtr.Zero)
            {
                return null;
            }

            // dwSize must hold the structure's marshalled size before Process32First is called, or
            // the call fails.
            var procEntry = new Types.PROCESSENTRY32
            {
                dwSize = (UInt32)Marshal.SizeOf(typeof(Types.PROCESSENTRY32))
            };

            if (!Process32First(hSnapshot, ref procEntry))
            {
                CloseHandle(hSnapshot);
                return null;
            }

            // parentPid stays 0 until the entry with this process's id is found, and the loop
            // stops at that entry or when Process32Next runs out of entries.
            do
            {
                if (processId == procEntry.th32ProcessID)
                {
                    parentPid = (Int32)procEntry.th32ParentProcessID;
                }
            } while (parentPid == 0 && Process32Next(hSnapshot, ref procEntry));
            CloseHandle(hSnapshot);

            // If the parent has exited since the snapshot, no live process has that id and the
            // result is null.
            return Process.GetProcesses().FirstOrDefault(pr => pr.Id == parentPid);
        }

        /// <summary>
        /// A function for getting parent process name fo the current application.
        /// </summary>
        /// <returns>
        /// A String or null if the funtion fails to found parent
        /// </returns>
        public static String GetCurrentProcessParent()
        {
            // Returns only the parent's name, or null when no parent was found.
            return ParentProcess(Process.GetCurrentProcess())?.ProcessName;
        }
    }
}
