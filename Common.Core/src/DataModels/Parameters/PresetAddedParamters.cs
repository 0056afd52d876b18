/*
 * Carries only the uuid of an added preset.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
    public class PresetAddedParamters
    {
        public string Uuid { get; private set; }

        public PresetAddedParamters(IFiltersGroupDTO preset)
        {
            // A null preset throws NullReferenceException here.
            Uuid = preset.Uuid;
        }
    }
}
