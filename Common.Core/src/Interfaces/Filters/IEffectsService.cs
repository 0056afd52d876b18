/*
 * Accepts edited effect DTOs for optional data or value updates, and clears delayed effects.
 */
namespace Common.Core.Interfaces.Filters;

public interface IEffectsService
{
    void SetOptionalDataEffect(IEffectDTO effect);

    void UpdateEffect(IEffectDTO effect);

    void ClearDelayedEffects();
}
