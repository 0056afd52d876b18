/*
 * Holds fixed settings for processing: the histogram background colour, the main preset and
 * preset-group file extensions, and the lists of every accepted extension. The short constructor
 * checks the two main extensions and starts each list with one of them. The long constructor runs
 * that check first and then appends the extra extensions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Common.Core.DataModels
{
    public class ProcessingSettings
    {
        public List<string> SupportedPresetFileExtensions { get; }
        public List<string> SupportedPresetPackExtentsions { get; }
        public Color HistogramBackground { get; }
        public string PresetFileExtension { get; }
        public string PresetGroupFileExtension { get; }

        /// <exception cref="Exception">Throws with invalid settings parameters.</exception>
        public ProcessingSettings(Color histogramBackground,
            string presetFileExtension, string presetGroupFileExtension)
        {
            // Both extensions are checked before any property is set. A null or empty value throws
            // before the object exists, so a half-set instance can never be created.
            if (string.IsNullOrEmpty(presetFileExtension))
            { throw new Exception("PresetFileExtension is null"); }

            if (string.IsNullOrEmpty(presetGroupFileExtension))
            { throw new Exception("PresetGroupFileExtension is null"); }

            HistogramBackground = histogramBackground;
            PresetFileExtension = presetFileExtension;
            PresetGroupFileExtension = presetGroupFileExtension;
            // The main extension is always the first entry of its list. The lists are get-only but
            // still mutable, so callers can add to them later.
            SupportedPresetFileExtensions = new List<string> { presetFileExtension };
            SupportedPresetPackExtentsions = new List<string> { presetGroupFileExtension };
        }

        /// <exception cref="Exception">Throws with invalid settings parameters.</exception>
        public ProcessingSettings(Color histogramBackground,
            string presetFileExtension, string presetGroupFileExtension,
            string[] additionalPresetFileExtensions, string[] additionalPresetPackExtentsions)
            : this(histogramBackground, presetFileExtension, presetGroupFileExtension)
        {
            // AddRange keeps the given order and does not drop duplicates. An extra extension
            // equal to the main one appears twice. A null array throws ArgumentNullException after
            // the chained validation has already passed.
            SupportedPresetFileExtensions.AddRange(additionalPresetFileExtensions);
            SupportedPresetPackExtentsions.AddRange(additionalPresetPackExtentsions);

        }

    }
}
