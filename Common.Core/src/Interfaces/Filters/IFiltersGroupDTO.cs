/*
 * Editor-side filter group: IDs, name, amount, its filters, Uuid, favorite flag, preset file path
 * and composite-preset flag.
 */
using System.Collections.Generic;

namespace Common.Core.Interfaces.Filters;

public interface IFiltersGroupDTO
{
    uint ID { get; }
    int IdGroup { get; }
    string Name { get; set; }
    double Amount { get; set; }
    IList<IFilterDTO> Filters { get; }
    string Uuid { get; }
    bool IsFavorite { get; set; }
    string PresetFilePath { get; set; }
    bool IsCompositePreset { get; set; }
}
