/*
 * Default slider range for effect parameters, from minus 100 to 100.
 */
namespace Common.Infrastructure.Consts
{
	public static class EffectParametersConsts
	{
		public const float DefaultMinimumValue = -100f;
		public const float DefaultMaximumValue = 100f;
	}
}
