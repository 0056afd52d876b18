/*
 * One entry of a batch: the files that become one output image, either a single photo or the
 * bracketed exposures of one scene, which are merged. It is named after its first file, with the
 * number of exposures when there are several.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Localizer.Helpers;

namespace Common.BatchProcessing.Models
{
    public class BatchImageSet
    {
        public BatchImageSet(IEnumerable<string> paths)
        {
            Paths = paths.ToList();
        }

        public IReadOnlyList<string> Paths { get; }

        public string Name => Paths.Count == 1
            ? Path.GetFileName(Paths[0])
            : string.Format("{0} ({1} exposures)".Translate(), Path.GetFileName(Paths[0]), Paths.Count);
    }
}
