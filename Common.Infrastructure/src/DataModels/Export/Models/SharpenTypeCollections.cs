/*
 * Returns named sharpening parameters for a level, choosing between a table for raw images and a
 * table with lower values for other images. Each filled list holds Amount, Radius, Dehalo and
 * Masking in that order. None returns null rather than an empty list, so callers must check for
 * null before iterating. A level that matches no case returns an empty list.
 */
using System.Collections.Generic;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Infrastructure.DataModels.Export.Models
{
    public class SharpenTypeCollections
    {
        public static List<KeyValuePair<string, double>> GetEffectParamsForSharpen(SharpenTypes sharpenType, bool isRaw)
        {
            // A new list is built on every call, so a caller may change it without affecting later
            // calls.
            var effectParam = new List<KeyValuePair<string, double>>();

            if (isRaw)
            {
                // In the raw table, Amount rises 25, 40, 70 and Radius rises 28, 34, 45 from Low
                // to High, while Masking falls 60, 40, 30.
                switch (sharpenType)
                {
                    case SharpenTypes.None:
                        // Returning here skips the list entirely, which is what separates None
                        // from an unmatched level.
                        return null;

                    case SharpenTypes.Low:
                        effectParam.Add(new KeyValuePair<string, double>("Amount", 25));
                        effectParam.Add(new KeyValuePair<string, double>("Radius", 28));
                        effectParam.Add(new KeyValuePair<string, double>("Dehalo", 29));
                        effectParam.Add(new KeyValuePair<string, double>("Masking", 60));
                        break;
                    case SharpenTypes.Medium:
                        effectParam.Add(new KeyValuePair<string, double>("Amount", 40));
                        effectParam.Add(new KeyValuePair<string, double>("Radius", 34));
                        effectParam.Add(new KeyValuePair<string, double>("Dehalo", 35));
                        effectParam.Add(new KeyValuePair<string, double>("Masking", 40));
                        break;
                    case SharpenTypes.High:
                        effectParam.Add(new KeyValuePair<string, double>("Amount", 70));
                        effectParam.Add(new KeyValuePair<string, double>("Radius", 45));
                        effectParam.Add(new KeyValuePair<string, double>("Dehalo", 45));
                        effectParam.Add(new KeyValuePair<string, double>("Masking", 30));
                        break;
                }
            }
            else
            {
                // The non-raw table uses a lower Amount at every level (15, 25, 40) and keeps
                // Radius at 30 for both Medium and High.
                switch (sharpenType)
                {
                    case SharpenTypes.None:
                        return null;

                    case SharpenTypes.Low:
                        effectParam.Add(new KeyValuePair<string, double>("Amount", 15));
                        effectParam.Add(new KeyValuePair<string, double>("Radius", 25));
                        effectParam.Add(new KeyValuePair<string, double>("Dehalo", 20));
                        effectParam.Add(new KeyValuePair<string, double>("Masking", 60));
                        break;
                    case SharpenTypes.Medium:
                        effectParam.Add(new KeyValuePair<string, double>("Amount", 25));
                        effectParam.Add(new KeyValuePair<string, double>("Radius", 30));
                        effectParam.Add(new KeyValuePair<string, double>("Dehalo", 35));
                        effectParam.Add(new KeyValuePair<string, double>("Masking", 40));
                        break;
                    case SharpenTypes.High:
                        effectParam.Add(new KeyValuePair<string, double>("Amount", 40));
                        effectParam.Add(new KeyValuePair<string, double>("Radius", 30));
                        effectParam.Add(new KeyValuePair<string, double>("Dehalo", 35));
                        effectParam.Add(new KeyValuePair<string, double>("Masking", 33));
                        break;
                }
            }
            // Reached with an empty list when the level matched no case in the chosen table.
            return effectParam;
        }
    }
}
