/*
 * One category of the filter catalogue: its translated name, whether the add-filters panel hides
 * it, and the filters it lists, in catalogue order. FiltersInfo fills the list while loading.
 */
using System.Collections.Generic;

namespace Common.Core.DataModels
{
    public class CategoryInfo
    {
        public string Name { get; private set; }

        public bool IsHiddenForAddFiltersPanel { get; private set; }

        public List<AdjustmentLayerInfo> AdjustmentLayersInfo { get; private set; }

        public CategoryInfo(string name, bool isHiddenForAddFiltersPanel, List<AdjustmentLayerInfo> adjustmentLayersInfo)
        {
            Name = name;
            IsHiddenForAddFiltersPanel = isHiddenForAddFiltersPanel;
            AdjustmentLayersInfo = adjustmentLayersInfo ?? new List<AdjustmentLayerInfo>();
        }
    }
}
