/*
 * Reads a whole document file into a byte list, giving null when the file is missing or cannot be
 * read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Common.Infrastructure.Common.Document
{
    public static class LoadDocumentHelper
    {
        public static List<byte> ReadFile(string pathToFile)
        {
            FileStream fileStream = null;

            if (!File.Exists(pathToFile))
            {
                return null;
            }

            try
            {
                fileStream = File.Open(pathToFile, FileMode.Open, FileAccess.Read);
                // Any exception, including the ArgumentException from StreamToByteArray for an
                // unreadable stream, is swallowed and ends in the null return below, and finally
                // always closes the file.
                return StreamToByteArray(fileStream).ToList();
            }
            catch
            {
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            return null;
        }

        private static byte[] StreamToByteArray(Stream inputStream)
        {
            if (!inputStream.CanRead)
            {
                throw new ArgumentException();
            }

            // This is optional
            if (inputStream.CanSeek)
            {
                // A seekable stream is rewound so the read starts at the beginning, and the buffer
                // is sized by the stream's Length.
                inputStream.Seek(0, SeekOrigin.Begin);
            }

            byte[] output = new byte[inputStream.Length];
            inputStream.Read(output, 0, output.Length);
            return output;
        }
    }
}
