/*
 * The structure filter: clarity, smart structure, micro structure and its softness.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    /// <summary>
    /// Exposes four settings by name over the base effect list; nothing is cached.
    /// </summary>
    public class StructureLayer : FilterModel
    {
        public StructureLayer(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
        }

        /// <summary>
        /// The property name differs from the parameter name: ClarityAmount reads the effect named
        /// Clarity, so a search by the property name would find nothing.
        /// </summary>
        public EffectModel ClarityAmount => GetEffect("Clarity");
        public EffectModel SmartAmount => GetEffect("SmartAmount");
        public EffectModel MicroAmount => GetEffect("MicroAmount");
        public EffectModel MicroSoftness => GetEffect("MicroSoftness");
    }
}
