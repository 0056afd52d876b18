/*
 * The program's HDR merge preferences the merge dialog starts from: whether the exposures are
 * aligned and whether colour noise is reduced. They are read once from ApplicationSettings.xml in
 * ApplicationHelper's settings folder; a missing or unreadable file gives the defaults (alignment
 * on, colour denoise off).
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Common.Infrastructure.Logics;

namespace Aurora.Core.Models.Settings
{
    public class ApplicationSettings
    {
        private static readonly Lazy<ApplicationSettings> _instance = new Lazy<ApplicationSettings>(
            () => Load(Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, "ApplicationSettings.xml")));

        public static ApplicationSettings Instance => _instance.Value;

        public bool IsAlignmentEnabled { get; set; } = true;

        public bool IsColorDenoiseEnabled { get; set; }

        private static ApplicationSettings Load(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    using (var stream = File.OpenRead(path))
                    {
                        return (ApplicationSettings)new XmlSerializer(typeof(ApplicationSettings)).Deserialize(stream);
                    }
                }
            }
            catch (Exception)
            {
                // Unreadable settings are replaced by the defaults.
            }

            return new ApplicationSettings();
        }
    }
}
