/*
 * Internal MIPL filter group: a settable layer ID, group identifier, byte priority and Uuid.
 */
namespace Common.Core.Interfaces.Filters;

internal interface IFiltersGroupMIPL
{
    uint LayerID { get; set; }
    string GroupIdentifier { get; }
    byte Priority { get; }
    string Uuid { get; }
}
