/*
 * Lists, once at first use, every file in Data\LutFiles under the application's base directory,
 * and hands out a read-only view of that list. Files added later are not seen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Common.Core.Storages
{
    /// <summary>
    /// This class provides access to All LUT files on disk  
    /// </summary>
    public static class LutFilesCollection
    {
        static LutFilesCollection()
        {
            Init();
        }

        private static List<string> _lutFiles;

        private static void Init()
        {
            var lutFilesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\LutFiles\");
            _lutFiles = new List<string>();
            // A missing folder leaves the list empty instead of throwing.
            if (!Directory.Exists(lutFilesPath))
                return;
            // Takes all files, whatever their extension, without looking into subfolders.
            var subFiles = Directory.GetFiles(lutFilesPath);
            foreach (var subFile in subFiles)
                _lutFiles.Add(subFile);
        }            

        public static ReadOnlyCollection<string> GetLutFiles()
        {
            return _lutFiles.AsReadOnly();
        }
    }
}
