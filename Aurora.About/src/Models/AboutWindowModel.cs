/*
 * Supplies the About dialog's fixed version and registration strings, opens bundled files with
 * their associated application, and builds the developer list from a text resource embedded in
 * this assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using Common.Localizer.Helpers;

namespace Aurora.About.Models
{
    /// <summary>
    /// Model for About window
    /// </summary>
    internal class AboutWindowModel
    {
        public string ProductVersion
        {
            get { return "1.0.0.2550.1"; }
        }

        public string ActivationCode
        {
            get { return "Registered Version by Jordan Example"; }
        }
        
        #region Methods
        internal void OpenURL(string url)
        {
            try
            {
                // Launches the path through the shell with its associated program; any failure,
                // such as a missing file, is caught and shown in a message box instead of
                // propagating.
                System.Diagnostics.Process.Start(url);
            }
            catch
            {
                MessageBox.Show(TranslatorExtension.Translate("File " + url + " cannot be opened"));
            }
        }

        internal string GetDevelopersList()
        {
            var sb = new StringBuilder();
            string line;
            var nameResult = Assembly.GetExecutingAssembly().GetName().Name + ".Resources.Developers" + ".txt";
            // Checking the name first means a missing resource gives an empty string rather than a
            // failure.
            if (Assembly.GetExecutingAssembly().GetManifestResourceNames().Contains(nameResult))
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(nameResult))
                {
                    if (stream != null)
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            while ((line = reader.ReadLine()) != null)
                            {
                                sb.AppendFormat("{0}, ", line);
                            }
                        }
                    }
                }
            }
            // Drops the trailing separator: lines "Ann" and "Bo" give "Ann, Bo, " and then "Ann,
            // Bo"; with no lines the builder is empty and this step is skipped.
            if (sb.Length >= 2)
            {
               sb.Remove(sb.Length - 2, 2);
            }
            return sb.ToString();
        }

        #endregion
    }
}
