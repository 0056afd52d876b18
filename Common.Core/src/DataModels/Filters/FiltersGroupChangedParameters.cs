using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
    /// <summary>
    /// Carries a layer id, the filter group that changed on it and an optional filter to scroll to.
    /// All are fixed at construction.
    /// </summary>
    public class FiltersGroupChangedParameters
    {
        public uint LayerID { get; private set; }
        public IFiltersGroupDTO FiltersGroup { get; private set; }
        public IFilterDTO ScrollToFilter { get; private set; }

        /// <summary>
        /// ScrollToFilter stays null when the caller leaves it out.
        /// </summary>
        public FiltersGroupChangedParameters(uint layerID, IFiltersGroupDTO filtersGroup, IFilterDTO scrollToFilter = null)
        {
            LayerID = layerID;
            FiltersGroup = filtersGroup;
            ScrollToFilter = scrollToFilter;
        }
    }
}
