/*
 * Keeps the extra data of each catalogue filter beside its effects, such as the item lists of
 * its combo boxes, keyed by filter type and effect variant (normal, raw or image). FiltersInfo
 * adds it while loading the catalogue; a later entry for the same key replaces the earlier one.
 */
using System.Collections.Generic;
using Common.Core.Models.Filters;

namespace Common.Core.Storages
{
    public static class FilterExpandedCollection
    {
        private static readonly object _sync = new object();

        private static readonly Dictionary<(Common.Infrastructure.Enums.Filters, EffectInfoTypeEnum), Dictionary<string, object>> _data =
            new Dictionary<(Common.Infrastructure.Enums.Filters, EffectInfoTypeEnum), Dictionary<string, object>>();

        internal static void AddFilterExpandedData(Common.Infrastructure.Enums.Filters filterType, Dictionary<string, object> data, EffectInfoTypeEnum effectInfoType)
        {
            lock (_sync)
            {
                _data[(filterType, effectInfoType)] = data;
            }
        }

        /// <summary>
        /// Null when the filter type has no data for that variant.
        /// </summary>
        internal static Dictionary<string, object> GetFilterExpandedData(Common.Infrastructure.Enums.Filters filterType, EffectInfoTypeEnum effectInfoType)
        {
            lock (_sync)
            {
                return _data.TryGetValue((filterType, effectInfoType), out var data) ? data : null;
            }
        }
    }
}
