/*
 * Shares files by e-mail through Simple MAPI (mapi32.dll, Windows only). The files become the
 * attachments of a new message, and MAPISendMail opens the default mail client's compose dialog
 * with them, logging on first if the client asks for it; the user picks the recipients and sends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Common.Core.Interfaces;

namespace Common.Core.Models.Email.MAPI
{
    public class MapiMailSender : IMailSender
    {
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;

        [DllImport("mapi32.dll", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr lhSession, IntPtr ulUIParam, MapiMessage lpMessage, int flFlags, int ulReserved);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int ulReserved;
            public string lpszSubject;
            public string lpszNoteText;
            public string lpszMessageType;
            public string lpszDateReceived;
            public string lpszConversationID;
            public int flFlags;
            public IntPtr lpOriginator;
            public int nRecipCount;
            public IntPtr lpRecips;
            public int nFileCount;
            public IntPtr lpFiles;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int ulReserved;
            public int flFlags;
            public int nPosition;
            public string lpszPathName;
            public string lpszFileName;
            public IntPtr lpFileType;
        }

        /// <summary>
        /// Opens the compose dialog with every given file attached. The call returns when the
        /// dialog is closed; a cancelled or failed send leaves nothing behind.
        /// </summary>
        public void ShareFilesEmail(string[] pathes)
        {
            var files = new List<string>(pathes ?? new string[0]);
            var message = new MapiMessage();
            var size = Marshal.SizeOf(typeof(MapiFileDesc));
            var filesPtr = IntPtr.Zero;
            var written = 0;

            try
            {
                if (files.Count > 0)
                {
                    filesPtr = Marshal.AllocHGlobal(size * files.Count);
                    for (int i = 0; i < files.Count; i++)
                    {
                        // A position of -1 leaves the attachment out of the message body.
                        var file = new MapiFileDesc
                        {
                            nPosition = -1,
                            lpszPathName = files[i],
                            lpszFileName = Path.GetFileName(files[i])
                        };
                        Marshal.StructureToPtr(file, IntPtr.Add(filesPtr, i * size), false);
                        written++;
                    }
                }

                message.nFileCount = files.Count;
                message.lpFiles = filesPtr;

                MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_DIALOG | MAPI_LOGON_UI, 0);
            }
            finally
            {
                if (filesPtr != IntPtr.Zero)
                {
                    // Only the entries already written hold strings to release.
                    for (int i = 0; i < written; i++)
                    {
                        Marshal.DestroyStructure(IntPtr.Add(filesPtr, i * size), typeof(MapiFileDesc));
                    }
                    Marshal.FreeHGlobal(filesPtr);
                }
            }
        }
    }
}
