/*
 * The program's string tables. A key is the English text; a culture's table is the satellite
 * resource assembly of Common.Localizer for that culture (Strings.<culture>.resx). The chosen
 * culture is saved in the user's settings folder and takes effect at the next start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Common.Localizer
{
    public class Translator
    {
        private static readonly Lazy<Translator> _instance = new Lazy<Translator>(() => new Translator());
        private readonly ResourceManager _resourceManager = new ResourceManager("Common.Localizer.src.Strings", typeof(Translator).Assembly);
        private readonly CultureInfo _currentCulture;

        public static Translator Instance => _instance.Value;

        private static string CultureFile => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            (Assembly.GetEntryAssembly() ?? typeof(Translator).Assembly).GetName().Name,
            "culture.txt");

        private Translator()
        {
            _currentCulture = CultureInfo.GetCultureInfo("en");
            try
            {
                var saved = File.Exists(CultureFile) ? File.ReadAllText(CultureFile).Trim() : null;
                if (!string.IsNullOrEmpty(saved))
                {
                    _currentCulture = CultureInfo.GetCultureInfo(saved);
                }
            }
            catch (Exception)
            {
                // An unreadable or unknown saved culture leaves English.
            }
        }

        public CultureInfo GetCurrentCulture() => _currentCulture;

        /// <summary>
        /// English, then every culture that has a table beside the program.
        /// </summary>
        public IEnumerable<CultureInfo> GetCultureInfos()
        {
            var cultures = new List<CultureInfo> { CultureInfo.GetCultureInfo("en") };
            var folder = Path.GetDirectoryName(typeof(Translator).Assembly.Location);
            var satellite = typeof(Translator).Assembly.GetName().Name + ".resources.dll";
            foreach (var directory in Directory.GetDirectories(folder).Where(d => File.Exists(Path.Combine(d, satellite))))
            {
                try
                {
                    cultures.Add(CultureInfo.GetCultureInfo(Path.GetFileName(directory)));
                }
                catch (CultureNotFoundException)
                {
                }
            }

            return cultures;
        }

        public void SaveCulture(CultureInfo culture)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(CultureFile));
            File.WriteAllText(CultureFile, culture.Name);
        }

        /// <summary>
        /// The key's text in the current culture's table, or the key itself where there is none,
        /// with each two-character "\n" escape of the program's keys turned into a line break.
        /// </summary>
        public string GetString(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            return (_resourceManager.GetString(key, _currentCulture) ?? key).Replace("\\n", "\n");
        }
    }
}
