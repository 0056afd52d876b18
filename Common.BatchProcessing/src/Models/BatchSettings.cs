/*
 * What the three batch screens collect and the run reads: the image sets and, in the export
 * parameters, the output folder (the load screen); the merge settings, the optional preset with
 * its amount, and the format, size and sharpening of the files (the HDR properties screen). A set
 * is taken only when the engine can merge its files: one type and one size.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.DataModels.Export.Models;
using MiplWrapper;

namespace Common.BatchProcessing.Models
{
    public class BatchSettings
    {
        public BatchSettings(ExportParameters exportParameters)
        {
            ExportParameters = exportParameters;
        }

        public ObservableCollection<BatchImageSet> Sets { get; } = new ObservableCollection<BatchImageSet>();

        /// <summary>
        /// The output folder is its directory; the file names come from the sets.
        /// </summary>
        public ExportParameters ExportParameters { get; }

        /// <summary>
        /// Its ImageNumber is not read: each set is merged against its own middle exposure. A set
        /// of one photo is made a single-image HDR, as in the editor.
        /// </summary>
        public HDRSettings HdrSettings { get; } = new HDRSettings { SingleImageHDR = true };

        /// <summary>
        /// Null for no preset.
        /// </summary>
        public IFiltersGroupDTO Preset { get; set; }

        /// <summary>
        /// The preset's strength as a fraction, 1 for full.
        /// </summary>
        public double PresetAmount { get; set; } = 1;

        /// <summary>
        /// Adds the files as one set; returns the engine's message, and adds nothing, when they
        /// cannot be merged, otherwise an empty string.
        /// </summary>
        public string AddSet(IEnumerable<string> paths)
        {
            var files = paths.ToArray();
            var error = new HdrWrapper().GetHDRPathesError(files);
            if (string.IsNullOrEmpty(error))
            {
                Sets.Add(new BatchImageSet(files));
            }

            return error;
        }
    }
}
