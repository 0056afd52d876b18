/*
 * Application-wide settings of the editor core: the preset file extensions, whether preset
 * previews are dropped until the image is fully loaded, the favourite presets (by uuid) and the
 * default workspace. The changeable values are kept as XML in a file of the user's settings
 * folder, read once and written again on every change; an unreadable file gives the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Common.Core.Containers.Models
{
    public class AppSettings
    {
        public const string PresetFileExtension = ".sal";
        public const string PresetGroupFileExtension = ".salpk";

        private readonly object _sync = new object();
        private string _path;

        public bool IsClearPresetPreviews { get; set; }

        public List<string> FavoritePresets { get; set; } = new List<string>();

        /// <summary>
        /// Null or empty when the user has not chosen a default workspace.
        /// </summary>
        public string DefaultWorkspaceId { get; set; }

        public static AppSettings Load(string path)
        {
            AppSettings settings = null;
            try
            {
                if (File.Exists(path))
                {
                    using (var stream = File.OpenRead(path))
                    {
                        settings = (AppSettings)new XmlSerializer(typeof(AppSettings)).Deserialize(stream);
                    }
                }
            }
            catch (Exception)
            {
                // Unreadable settings are replaced by the defaults.
            }

            settings = settings ?? new AppSettings();
            settings._path = path;
            return settings;
        }

        /// <summary>
        /// ".sal" with the dot, "sal" without, as a save dialog's default extension wants it.
        /// </summary>
        public string GetPresetExtension(bool withDot)
        {
            return withDot ? PresetFileExtension : PresetFileExtension.TrimStart('.');
        }

        public void SetPresetFavorite(string uuid, bool isFavorite)
        {
            if (string.IsNullOrEmpty(uuid))
            {
                return;
            }

            lock (_sync)
            {
                FavoritePresets.Remove(uuid);
                if (isFavorite)
                {
                    FavoritePresets.Add(uuid);
                }
            }

            Save();
        }

        public void SetDefaultWorkspaceId(string workspaceId)
        {
            DefaultWorkspaceId = workspaceId;
            Save();
        }

        /// <summary>
        /// Settings made without a file path are kept in memory only.
        /// </summary>
        public void Save()
        {
            if (_path == null)
            {
                return;
            }

            lock (_sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                using (var stream = File.Create(_path))
                {
                    new XmlSerializer(typeof(AppSettings)).Serialize(stream, this);
                }
            }
        }
    }
}
