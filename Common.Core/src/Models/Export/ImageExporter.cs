/*
 * Exports a document to a file, then copies camera metadata from the source file onto the result
 * through ExifToolWrapper. The file format picks a save routine, which runs on a worker thread,
 * and metadata is copied after the save completes. Failures do not propagate: cancellation ends
 * the export quietly, and any other exception is recorded in ExportError, which is reset at the
 * start of every Export.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Models.Export
{
    public class ImageExporter
    {
        private ExifToolWrapper _exifToolWrapper;

        public ImageExporter()
        {
            Init();
        }

        /// <summary>
        /// Empty after a successful or cancelled export. Otherwise it holds the exception type name
        /// and, when present, the message on a new line.
        /// </summary>
        public string ExportError { get; private set; }

        public async Task Export(ExportParameters parameters, CancellationToken token, IImageDocument document)
        {
            ExportError = string.Empty;
            try
            {
                var exportAction = GetExportAction(parameters.FileFormat);
                // When the export overwrites the source file, saving replaces the source, so its
                // metadata is first copied into a temporary .mie file in the export folder. After
                // the save, the metadata is copied from that file and the file is deleted.
                if (GetOriginalIsOverwritten(parameters))
                {
                    var exifPath = Path.Combine(Path.GetDirectoryName(parameters.ExportFilePath), "tempExif.mie");
                    SetExifToFile(parameters.FilePathOriginalMiddle, exifPath, false);
                    await Save(exportAction, parameters, document);
                    SetExifFromFile(exifPath, parameters.ExportFilePath);
                }
                else
                {
                    await Save(exportAction, parameters, document);
                    // Here the source still exists, so metadata is copied straight onto the new
                    // file and exiftool's backup of that file is deleted.
                    SetExifToFile(parameters.FilePathOriginalMiddle, parameters.ExportFilePath, true);
                }
            }
            catch (OperationCanceledException)
            {
                // just exit after cancellation
            }
            catch (Exception e)
            {
                ExportError = "Exception occurred during export: " + e.GetType().FullName;
                if (!string.IsNullOrEmpty(e.Message))
                {
                    ExportError += Environment.NewLine + e.Message;
                }
            }
        }

        private static bool GetOriginalIsOverwritten(ExportParameters parameters)
        {
            return string.Equals(parameters.FilePathOriginalMiddle, parameters.ExportFilePath);
        }

        private void Init()
        {
            _exifToolWrapper = new ExifToolWrapper();
        }

        private void SaveImage(ExportParameters parameters, IImageDocument document)
        {
            var layer = document.LayersManager.Layers.Last();
            var layerFirst = document.LayersManager.Layers.First();
            var exportParams = parameters.CreateMiplExportParameters(document.ImageStorage.FlipRotateInfo);
            // Exports through the last layer in the list. The sharpening parameters depend on the
            // chosen sharpen type and on whether the first layer is raw.
            document.ExportManager.ExportImage(exportParams, new Size(parameters.Width, parameters.Height), layer, SharpenTypeCollections.GetEffectParamsForSharpen(parameters.SharpenType, layerFirst.IsRaw));
        }

        private void SaveLayeredImage(ExportParameters parameters, IImageDocument document)
        {
            var layer = document.LayersManager.Layers.Last();
            var layerFirst = document.LayersManager.Layers.First();
            var exportParams = parameters.CreateMiplExportParameters(document.ImageStorage.FlipRotateInfo);
            // Unlike SaveImage, this also passes the enabled layers, ordered by ID, along with the
            // last layer.
            document.ExportManager.ExportImage(exportParams, new Size(parameters.Width, parameters.Height), document.LayersManager.Layers.Where(x => x.LayerEnabled == Infrastructure.Enums.LayerEnabledEnum.Enabled).OrderBy(x => x.ID).ToList() , layer, SharpenTypeCollections.GetEffectParamsForSharpen(parameters.SharpenType, layerFirst.IsRaw));
        }

        /// <summary>
        /// Unsupported formats throw NotImplementedException, which Export records in ExportError.
        /// </summary>
        private Action<ExportParameters, IImageDocument> GetExportAction(FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormats.Jpeg:
                case FileFormats.Png:
                case FileFormats.Tiff:
                case FileFormats.Heif:
                case FileFormats.Bmp:
                    return SaveImage;
                case FileFormats.PsdWithLayers:
                    return SaveLayeredImage;
                default:
                    throw new NotImplementedException("Exporting for the format '" + fileFormat.ToString() + "' not implemented!");
            }
        }

        /// <summary>
        /// Runs the synchronous save on the thread pool so the caller is not blocked; exceptions
        /// from the action surface at the await.
        /// </summary>
        private async Task Save(Action<ExportParameters, IImageDocument> action, ExportParameters parameters, IImageDocument document)
        {
            await Task.Run(() =>
            {
                action(parameters, document);
            });
        }

        private void SetExifToFile(string sourcePath, string targetPath, bool needToDeleteOriginal)
        {
            _exifToolWrapper.CopyExifData(sourcePath, targetPath, needToDeleteOriginal);
        }

        private void SetExifFromFile(string sourcePath, string targetPath)
        {
            _exifToolWrapper.CopyExifDataFromFile(sourcePath, targetPath);
        }
    }
}
