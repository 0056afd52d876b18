/*
 * Describes one history step: its name, an extra info string, a hash, a guid string and the names
 * of its cached files. All values are read-only once the object is constructed.
 */
using Common.Core.Interfaces;
using System.Collections.Generic;

namespace Common.Core.DataModels.History
{
    public class HistoryStepInfo : IHistoryStepInfo
    {
        public string StepName { get; }
        public string Guid { get; }
        public string StepInfo { get; }
        public string Hash { get; }
        public List<string> CachedFilesNames { get; }

        public HistoryStepInfo(string fileName, string stepName, string stepInfo, List<string> cachedFilesNames, string hash = "")
        {
            // Guid holds the fileName argument.
            Guid = fileName;
            StepName = stepName;
            StepInfo = stepInfo;
            // The list is copied, so later changes to the caller's list do not reach this step. A
            // null list throws ArgumentNullException.
            CachedFilesNames = new List<string>(cachedFilesNames);
            Hash = hash;
        }
    }
}
