/*
 * The user's settings shared by the parts: export parameters, open panels, recent LUT files, the
 * view's background colour and the last preset group. They are kept as XML in CommonSettings.xml
 * under ApplicationHelper's settings folder, read once and written again on every change; a new
 * background colour is also announced by BackgroundColorChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Xml.Serialization;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Settings.Controls;

namespace Common.Infrastructure.Settings
{
    public class CommonSettings
    {
        private const int RecentLutFilesCount = 10;

        private static readonly Lazy<CommonSettings> _instance = new Lazy<CommonSettings>(
            () => Load(Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, "CommonSettings.xml")));

        private string _path;

        public static CommonSettings Instance => _instance.Value;

        /// <summary>
        /// Starts as the default parameters, so the export dialog has a folder to offer before the
        /// first export is saved.
        /// </summary>
        public ExportParameters ExportParameters { get; set; } = new ExportParameters();

        public VisibilitySettings VisibilitySettings { get; set; } = new VisibilitySettings();

        public List<string> RecentLutFiles { get; set; } = new List<string>();

        public string SelectedBackgroundColor { get; set; } = "#FF1B1B1B";

        /// <summary>
        /// Starts at one of the program's own collections, so the presets panel shows looks on the
        /// first start.
        /// </summary>
        public int LastSelectedGroupPresetId { get; set; } = (int)AuroraGroupPresets.Essentials;

        /// <summary>
        /// Reads the settings from the file, or starts from the defaults when it is missing or
        /// unreadable; later changes are written to that file.
        /// </summary>
        public static CommonSettings Load(string path)
        {
            CommonSettings settings = null;
            try
            {
                if (File.Exists(path))
                {
                    using (var stream = File.OpenRead(path))
                    {
                        settings = (CommonSettings)new XmlSerializer(typeof(CommonSettings)).Deserialize(stream);
                    }
                }
            }
            catch (Exception)
            {
                // Unreadable settings are replaced by the defaults.
            }

            settings = settings ?? new CommonSettings();
            settings._path = path;
            settings.VisibilitySettings.Changed = settings.Save;
            return settings;
        }

        public void Save()
        {
            if (_path == null)
            {
                return;
            }

            using (var stream = File.Create(_path))
            {
                new XmlSerializer(typeof(CommonSettings)).Serialize(stream, this);
            }
        }

        public void SaveExportParameters(ExportParameters parameters)
        {
            ExportParameters = parameters;
            Save();
        }

        /// <summary>
        /// The newest file comes first; one already listed moves to the front.
        /// </summary>
        public void AddRecentLutFiles(string path)
        {
            var files = new LimitedUniqueList<string>(RecentLutFilesCount);
            files.AddRange(RecentLutFiles);
            files.Insert(0, path);
            RecentLutFiles = files;
            Save();
        }

        public List<string> GetRecentLutFiles() => new List<string>(RecentLutFiles);

        public SolidColorBrush GetSelectedBackgroundColor() => new SolidColorBrush((Color)ColorConverter.ConvertFromString(SelectedBackgroundColor));

        /// <summary>
        /// Keeps the background colour the View menu picks, e.g. "#FF1B1B1B", and announces it to
        /// the image view and the menu.
        /// </summary>
        public void SetSelectedBackgroundColor(SolidColorBrush color)
        {
            SelectedBackgroundColor = color.Color.ToString();
            Save();
            EventContainer.EventInstance.EventAggregator.GetEvent<BackgroundColorChangedEvent>().Publish(color);
        }

        public int GetLastSelectedGroupPresetId() => LastSelectedGroupPresetId;

        public void SetLastSelectedGroupPresetId(int id)
        {
            LastSelectedGroupPresetId = id;
            Save();
        }
    }
}
