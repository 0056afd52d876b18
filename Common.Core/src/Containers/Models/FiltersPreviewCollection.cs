/*
 * Small preview pictures of the texture files that filters use, kept as PNG files in the current
 * document's folder and in memory, and found by the texture's path: the path of its cached copy
 * or the path it was loaded from. A preview that was not added is made from the texture file the
 * first time it is asked for. A new document folder starts an empty collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using MiplWrapper.Helpers;

namespace Common.Core.Containers.Models
{
    public class FiltersPreviewCollection
    {
        /// <summary>
        /// Ending of the preview file names; it differs from any picture extension so a preview
        /// can sit beside its texture under the same base name.
        /// </summary>
        public const string FileExtension = ".thumb.png";

        private const int PreviewSize = 200;

        private readonly object _sync = new object();
        private readonly Dictionary<string, KeyValuePair<string, BitmapSource>> _previews =
            new Dictionary<string, KeyValuePair<string, BitmapSource>>(StringComparer.OrdinalIgnoreCase);
        private string _pathToCollection;

        public void SetPathToCollection(string path)
        {
            lock (_sync)
            {
                _pathToCollection = path;
                _previews.Clear();
            }
        }

        /// <summary>
        /// Saves the preview as &lt;filter id&gt;_&lt;cached file name&gt;.thumb.png and files
        /// it under both paths; returns the preview file's path, or null for a null preview.
        /// </summary>
        public string AddImageExpanded(uint idFilter, string cachePath, string pathToFile, BitmapSource texturePreview)
        {
            if (texturePreview == null || string.IsNullOrEmpty(cachePath))
            {
                return null;
            }

            lock (_sync)
            {
                var fileName = $"{idFilter}_{Path.GetFileNameWithoutExtension(cachePath)}{FileExtension}";
                var previewPath = SavePreview(fileName, cachePath, texturePreview);
                Register(cachePath, previewPath, texturePreview);
                Register(pathToFile, previewPath, texturePreview);
                return previewPath;
            }
        }

        /// <summary>
        /// The preview file of the texture, made first when missing; null when the texture
        /// cannot be read.
        /// </summary>
        public string GetFileNameExpanded(string texturePath)
        {
            lock (_sync)
            {
                return GetOrCreate(texturePath)?.Key;
            }
        }

        /// <summary>
        /// The preview picture of the texture, made first when missing; null for a null path or a
        /// texture that cannot be read.
        /// </summary>
        public BitmapSource GetImageExpanded(string texturePath)
        {
            lock (_sync)
            {
                return GetOrCreate(texturePath)?.Value;
            }
        }

        private KeyValuePair<string, BitmapSource>? GetOrCreate(string texturePath)
        {
            if (string.IsNullOrEmpty(texturePath))
            {
                return null;
            }

            if (_previews.TryGetValue(texturePath, out var preview) && File.Exists(preview.Key))
            {
                return preview;
            }

            if (!File.Exists(texturePath))
            {
                return null;
            }

            var image = new PreviewLoader().LoadImage(texturePath, new System.Drawing.Size(PreviewSize, PreviewSize), isCache: true);
            if (image == null)
            {
                return null;
            }

            var fileName = Path.GetFileNameWithoutExtension(texturePath) + "_" + Guid.NewGuid().ToString("N") + FileExtension;
            var previewPath = SavePreview(fileName, texturePath, image);
            return Register(texturePath, previewPath, image);
        }

        /// <summary>
        /// Writes into the document folder, or beside the texture before any document folder is
        /// set.
        /// </summary>
        private string SavePreview(string fileName, string texturePath, BitmapSource image)
        {
            var folder = _pathToCollection ?? Path.GetDirectoryName(texturePath);
            Directory.CreateDirectory(folder);
            var previewPath = Path.Combine(folder, fileName);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = File.Create(previewPath))
            {
                encoder.Save(stream);
            }

            return previewPath;
        }

        private KeyValuePair<string, BitmapSource> Register(string texturePath, string previewPath, BitmapSource image)
        {
            if (image.CanFreeze && !image.IsFrozen)
            {
                image.Freeze();
            }

            var preview = new KeyValuePair<string, BitmapSource>(previewPath, image);
            if (!string.IsNullOrEmpty(texturePath))
            {
                _previews[texturePath] = preview;
            }

            return preview;
        }
    }
}
