/*
 * Runs exiftool.exe from an ExifTools folder beside the assembly to copy metadata between files
 * and to remove its backup copies. Every public method goes through Open, which starts one
 * process, collects its output and waits for it to exit, so all calls are synchronous. Success is
 * judged by whether the combined output contains "Error". The process and output fields are
 * overwritten on each call, so calls on one instance must not overlap.
 */
using System;
using System.Diagnostics;
using System.Text;
using Common.Infrastructure.Common;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Common.Core.Models.Export
{
    public class ExifToolWrapper
    {
        string _stdOut;//Standard output stream data is returned here.
        string _stdErr;//Standard error stream data is returned here.

        ProcessStartInfo _psi = null;
        Process _activeProcess = null;

        /// <summary>
        /// Returns false when exiftool.exe is absent, when starting it throws (the exception leaves
        /// the response empty), or when "-ver" prints fewer than four characters.
        /// </summary>
        public bool CheckToolExists()
        {
            var sb = new StringBuilder();
            var exeFolder = GetToolPath();
            sb.Append("-ver");
            string response = "";
            if (!File.Exists(exeFolder + "/exiftool.exe"))
            {
                return false;
            }
            try
            {
                response = Open(sb.ToString());
            }
            catch (Exception)
            {
            }
            if (response.Length < 4)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool CopyExifData(string sourceFile, string targetFile, bool needToDeleteOriginal)
        {
            if (!CheckToolExists())
            {
                return false;
            }
            var sb = new StringBuilder();
            sb.Append("-tagsfromfile ");
            // "-all:all>exif:all" copies every tag into the EXIF group, and each --Tag option
            // excludes that tag (thumbnail and resolution tags) from the copy.
            sb.Append("\"" + sourceFile + "\" \"-all:all>exif:all\"" + " --ThumbnailImage --XResolution --YResolution --ResolutionUnit");
            // The # suffix makes exiftool write the numeric value, so Orientation is set to 1
            // rather than parsed as text.
            sb.Append(" -exif:Orientation#=1 ");
            sb.Append("\"" + targetFile + "\"");

            var response = Open(sb.ToString());
            if (response.Contains("Error"))
            {
                return false;
            }
            if (needToDeleteOriginal)
            {
                // "-delete_original!" removes the backup file that exiftool writes beside the
                // target.
                return DeleteOriginal(targetFile);
            }
            return true;
        }

        /// <summary>
        /// The metadata file is deleted after the copy whether or not the copy succeeded. It is
        /// left in place only when the tool or the file is missing.
        /// </summary>
        public bool CopyExifDataFromFile(string exifFilePath, string targetImage)
        {
            if (!CheckToolExists())
            {
                return false;
            }

            if (!File.Exists(exifFilePath))
            {
                return false;
            }
            var isExifCopyed = CopyExifData(exifFilePath, targetImage, true);
            File.Delete(exifFilePath);
            return isExifCopyed;
        }

        public bool DeleteOriginal(string targetImage)
        {
            var sb2 = new StringBuilder();
            sb2.Append("-delete_original! ");
            sb2.Append("\"" + targetImage + "\"");
            var response = Open(sb2.ToString());
            if (response.Contains("Error"))
            {
                return false;
            }
            return true;
        }

        private string GetToolPath()
        {
            var appDir = Assembly.GetExecutingAssembly().Location;
            appDir = Path.GetDirectoryName(appDir);
            return $@"{appDir}\ExifTools";
        }

        private void Thread_ReadStandardError()
        {
            if (_activeProcess != null)
            {
                _stdErr = _activeProcess.StandardError.ReadToEnd();
            }
        }

        private void Thread_ReadStandardOut()
        {
            if (_activeProcess != null)
            {
                _stdOut = _activeProcess.StandardOutput.ReadToEnd();
            }
        }

        /// <summary>
        /// Standard output and standard error are drained on two threads while the process runs,
        /// because reading one to the end first could block if the other pipe's buffer filled. Both
        /// threads are joined before returning, so _stdOut and _stdErr are complete. The result is
        /// the output followed by the errors.
        /// </summary>
        private string Open(string arguments)
        {
            var toolPath = GetToolPath() + "/exiftool.exe";
            _psi = new ProcessStartInfo(toolPath, arguments)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            var stdErrThread = new Thread(new ThreadStart(Thread_ReadStandardError));
            var stdOutThread = new Thread(new ThreadStart(Thread_ReadStandardOut));

            _activeProcess = Process.Start(_psi);
            if (_psi.RedirectStandardError)
            {
                stdErrThread.Start();
            }
            if (_psi.RedirectStandardOutput)
            {
                stdOutThread.Start();
            }
            _activeProcess.WaitForExit();
            stdErrThread.Join();
            stdOutThread.Join();
            _activeProcess.Close();

            return _stdOut + _stdErr;
        }
    }
}
