/*
 * Internal MIPL filter: its ID and the filter group that owns it.
 */
namespace Common.Core.Interfaces.Filters;

internal interface IFilterMIPL
{
    IFiltersGroupMIPL Parent { get; }
    uint ID { get; }
}
