/*
 * File and folder chores: copying a folder tree, leaving out the files the caller is about to
 * write itself, and showing a file in the shell's file window with the file selected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Common.Infrastructure.Common
{
    public static class FileSystemHelper
    {
        /// <summary>
        /// Copies the files of sourceDirName into destDirName, which is created when missing, and
        /// with copySubDirs the subfolders the same way. A file whose target path is in
        /// excludedFiles is not copied; existing targets are overwritten.
        /// </summary>
        /// <exception cref="DirectoryNotFoundException">The source folder does not exist.</exception>
        public static void DirectoryCopy(string sourceDirName, string destDirName, List<string> excludedFiles, bool copySubDirs)
        {
            var source = new DirectoryInfo(sourceDirName);
            if (!source.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            var excluded = (excludedFiles ?? new List<string>()).Select(Path.GetFullPath).ToList();
            Directory.CreateDirectory(destDirName);

            foreach (var file in source.GetFiles())
            {
                var target = Path.Combine(destDirName, file.Name);
                if (excluded.Any(path => string.Equals(path, Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                file.CopyTo(target, true);
            }

            if (!copySubDirs)
            {
                return;
            }

            foreach (var subDirectory in source.GetDirectories())
            {
                DirectoryCopy(subDirectory.FullName, Path.Combine(destDirName, subDirectory.Name), excluded, true);
            }
        }

        /// <summary>
        /// Opens the folder holding the file with the file selected; a path that is a folder opens
        /// that folder, and a path that does not exist does nothing.
        /// </summary>
        public static void FileSelect(string path)
        {
            if (File.Exists(path))
            {
                Process.Start("explorer.exe", $"/select,\"{path}\"");
            }
            else if (Directory.Exists(path))
            {
                Process.Start("explorer.exe", $"\"{path}\"");
            }
        }
    }
}
