/*
 * Internal enum of three effect info kinds: Normal, Raw and Img.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Filters;

internal enum EffectInfoTypeEnum
{
    Normal,
    Raw,
    Img
}
