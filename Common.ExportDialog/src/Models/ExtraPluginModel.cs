/*
 * Runs an external filter plugin on the current document and adds its output as a new layer.
 * ExportToExtraPlugin first checks the plugin, then exports the image to a temporary file through
 * a fresh ExportDialogModel. ApplyPsPlugin reads that file as a TIFF frame, runs the plugin on it
 * and writes the result back to the same path. That file is then loaded into a layer placed after
 * the current one. At the end the temporary file is deleted, whether or not the plugin produced a
 * result.
 */
using Common.Core.Interfaces;
using Common.LoadImage.Models;
using Common.Localizer.Helpers;
using Common.Plugin;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Common.ExportDialog.Models
{
    public class ExtraPluginModel
    {
        private ExportDialogModel _exportDialogModel;
        private readonly IImageDocument _document;
        protected readonly IPluginManager _pluginManager;

        public Func<bool> RequestOverwrite;

        public ExtraPluginModel(IImageDocument document)
        {
            _document = document ?? throw new Exception("document is null");
            _exportDialogModel = new ExportDialogModel(_document);
            _pluginManager = PluginManager.Instance;
        }

        public async Task ExportToExtraPlugin(string pluginTitle, string pluginPath)
        {
            if (_document == null)
            {
                return;
            }

            // A true result ends the run before anything is exported.
            if (_pluginManager.HandleNotInstalledPrimaryPlugin(pluginTitle))
            {
                return;
            }

            // A new export model is created for each call; the true argument sends the export to
            // the temp folder, replacing any file of the same name there.
            _exportDialogModel = new ExportDialogModel(_document);
            var imagePath = await _exportDialogModel.ExportImagePlugin(true);

            if (ApplyPsPlugin(imagePath, pluginTitle, pluginPath))
            {
                AddImageLayerAfterCurrent(imagePath, pluginTitle);
            }

            // Deletion failures are swallowed so that a locked file cannot fail the run.
            if (File.Exists(imagePath))
            {
                try
                {
                    File.Delete(imagePath);
                }
                catch
                {

                }
            }
        }

        private bool ApplyPsPlugin(string path, string pluginTitle, string pluginPath)
        {
            var bitmapFrameBefore = _pluginManager.GetTiffBitmapFrame(path);
            var bitmapFrameAfter = _pluginManager.ApplyExtraPsPlugin(bitmapFrameBefore, path, pluginTitle, pluginPath);

            // A null frame means the plugin gave no result; the exported file stays as it was and
            // no layer is added.
            if (bitmapFrameAfter == null)
            {
                return false;
            }

            // The result overwrites the exported file, and that path is what the new layer is then
            // loaded from.
            _pluginManager.SaveTiffBitmapFrame(bitmapFrameAfter, path);

            return true;
        }

        private void AddImageLayerAfterCurrent(string path, string pluginTitle)
        {
            var textureLoader = new TextureLoader();
            textureLoader.LoadImage(path, true, false);
            var image = textureLoader.Image;

            if(image == null)
            {
                return;
            }

            // Trailing dots are trimmed from the title, so "Sharpen..." appears as "Sharpen" in
            // the translated "{0} layer" pattern.
            var layerName = string.Format("{0} layer".Translate(), pluginTitle.TrimEnd('.'));

            _document.LayersService.AddImageLayerAfterCurrent(image, layerName, path);
        }
    }
}
