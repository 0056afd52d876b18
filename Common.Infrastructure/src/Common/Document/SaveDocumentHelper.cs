/*
 * Writes a document's bytes to a file, reporting success as a bool instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common.Infrastructure.Common.Document
{
    public static class SaveDocumentHelper
    {
        public static bool WriteFile(string pathToFile, List<byte> data)
        {
            try
            {
                // FileMode.Create replaces an existing file or creates a new one. Any failure,
                // such as a bad path or a null list, is caught and becomes false, and the using
                // block closes the stream.
                using (var fileStream = System.IO.File.Open(pathToFile, System.IO.FileMode.Create))
                {
                    System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fileStream);
                    // Write the data to the stream.
                    bw.Write(data.ToArray());
                    // Closing the writer also closes the file stream before the using block
                    // disposes it.
                    bw.Close();
                }
            }
            catch(Exception)
            {
                return false;
            }

            return true;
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
                inputStream.Seek(0, SeekOrigin.Begin);
            }

            byte[] output = new byte[inputStream.Length];
            inputStream.Read(output, 0, output.Length);
            return output;
        }
    }
}
