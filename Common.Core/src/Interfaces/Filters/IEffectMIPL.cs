/*
 * Internal view of one MIPL effect parameter: the layer, filter and effect IDs that address it,
 * its parameter and effect names, optional data, and its float value.
 */
using MiplWrapper;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters;

/// <summary>
///     Interface wich has to be implemented in class wich wraps
///     effect from MIPL
/// </summary>
internal interface IEffectMIPL
{
    uint LayerID { get; }
    uint FilterID { get; }
    uint EffectID { get; }
    string ParamName { get; }
    string EffectName { get; }

    #region MaskForEffectForFiltr

    object OptionalData { get; }

    #endregion

    float GetValue();
}
