/*
 * Works out where an export should go and how big it is, writes the current document to a file,
 * and reports progress through Prism events. GetFilePath and GetImageSize derive defaults from the
 * document and the saved settings. ExportImage creates the target folder, runs the exporter, and
 * then either hands the file to the plugin manager or saves the parameters as settings.
 * ExportImagePlugin builds plugin parameters, picks a TIFF path, and calls ExportImage in plugin
 * mode. ShowProgress is published before an export; ExportFinished and then HideProgress are
 * published after it.
 */
using Common.Core.Models.Export;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Settings;
using Common.Localizer.Helpers;
using Common.Plugin;
using Prism.Events;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;

namespace Common.ExportDialog.Models
{
    public class ExportDialogModel
    {
        protected readonly IEventAggregator _eventAggregator;
        protected readonly IPluginManager _pluginManager;
        private ParametersModel _parametersModel;
        /// <summary>
        /// A new source is created for each export, and OnExportCancelled cancels only the most
        /// recent one.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private IImageDocument _document;

        public Func<bool> RequestOverwrite;

        public ExportDialogModel(IImageDocument document)
        {
            if (document == null)
            {
                throw new Exception("document is null");
            }

            _document = document;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pluginManager = PluginManager.Instance;
            Init();
        }

        public string GetFilePath()
        {
            var filePath = string.Empty;

            if (_document != null)
            {
                // In plugin mode the export goes back to the document's own path.
                if (_pluginManager.IsPluginMode)
                {
                    filePath = _document.ImagePath;
                }
                else
                {
                    var exportFilePath = CommonSettings.Instance.ExportParameters.ExportFilePath;
                    // The saved path's folder is reused only while it still exists; otherwise the
                    // fallback directory is used.
                    var directory = string.IsNullOrEmpty(exportFilePath) || !Directory.Exists(Path.GetDirectoryName(exportFilePath)) ? ExportParameters.GetFallbackDirectory() : Path.GetDirectoryName(exportFilePath);
                    var firstLayer = _document.LayersManager.Layers.FirstOrDefault();

                    // The first layer's name is used as it stands; only the fallback built from
                    // the document name gets a .jpg extension.
                    var fileName = firstLayer?.Name
                        ?? Path.GetFileNameWithoutExtension(_document.Name) + ".jpg";

                    filePath = Path.Combine(directory, fileName);
                }
            }            

            return filePath;
        }

        public Size GetImageSize()
        {
            if (_document?.ImageStorage?.ImageInfo != null)
            {
                return new Size(_document.ImageStorage.ImageInfo.CurrentImageSize.Width, _document.ImageStorage.ImageInfo.CurrentImageSize.Height);
            }
            // Without image info this returns a 1 by 1 size instead of throwing.
            return new Size(1, 1);
        }

        public async Task ExportImage(ExportParameters parameters, bool isPluginMode)
        {
            RaiseShowProgress("Exporting image...".Translate());

            _cancellationTokenSource = new CancellationTokenSource();
            var directory = Path.GetDirectoryName(parameters.ExportFilePath);

            if(!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // If the exporter throws, the finish and hide events below are not published.
            await new ImageExporter().Export(parameters, _cancellationTokenSource.Token, _document);

            // Plugin-mode exports are never saved as settings, so they leave the stored export
            // parameters unchanged.
            if (isPluginMode)
            {
                _pluginManager.ImportImage(parameters.ExportFilePath);
            }
            else
            {
                CommonSettings.Instance.SaveExportParameters(parameters);
            }

            RaiseExportFinished();
            RaiseHideProgress();
        }

        public async Task<string> ExportImagePlugin(bool useTempFolder = false)
        {
            if(_document?.ImageStorage?.ImageInfo == null)
            {
                return string.Empty;
            }

            var parameters = ExportParameters.GetPluginParameters(GetImageSize());
            parameters.FilePathOriginalMiddle = _document.ImagePath;
            // A result path set by the plugin manager takes priority; a path is derived and
            // switched to TIFF only when none is set.
            var filePath = _pluginManager.ResultPath;

            if (string.IsNullOrEmpty(_pluginManager.ResultPath))
            {
                filePath = GetFilePath();

                if (!PluginHelper.Instance.IsExternalEditor)
                {
                    // For example, C:\out\photo.jpg and a layer name without extension,
                    // C:\out\photo, both become C:\out\photo.tif.
                    filePath = Path.ChangeExtension(filePath, ".tif");
                    var extension = Path.GetExtension(filePath);

                    // An existing file is kept by choosing a numbered name, except for temp
                    // exports, which replace it instead.
                    if (File.Exists(filePath) && !useTempFolder)
                    {
                        filePath = GetNewFilePath(Path.ChangeExtension(filePath, null), extension);
                    }
                }
            }

            if (useTempFolder)
            {
                // Only the file name is kept and the folder becomes the temp path; any old file
                // there is deleted, and failures are ignored.
                filePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(filePath));

                if (File.Exists(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch
                    {

                    }
                }
            }

            parameters.ExportFilePath = filePath;

            parameters.FileFormat = ExportParameters.GetPluginFileFormat(filePath);

            // Plugin mode means the file is imported through the plugin manager and the parameters
            // are not saved.
            await ExportImage(parameters, true);

            return filePath;
        }

        public void RaiseShowProgress(string message)
        {
            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(message, false));
        }

        public void RaiseHideProgress()
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        private void Init()
        {
        }

        private void OnExportCancelled()
        {
            // Cancels the token from the last ExportImage call, then publishes the same two events
            // as a finished export, but in reverse order.
            _cancellationTokenSource?.Cancel();
            RaiseHideProgress();
            RaiseExportFinished();
        }

        private string GetNewFilePath(string path, string extension)
        {
            // Returns the first name in the sequence path_0, path_1 and so on that does not exist:
            // if photo_0.tif is taken and photo_1.tif is free, photo_1.tif is returned.
            int number = 0;
            string pathNew = path + "_" + number.ToString() + extension;

            while (File.Exists(pathNew))
            {
                pathNew = path + "_" + number.ToString() + extension;
                number++;
            }

            return pathNew;
        }

        private void RaiseExportFinished()
        {
            _eventAggregator.GetEvent<ExportFinished>().Publish();
        }
    }
}
