/*
 * Group numbers start at 5, like the other editor's groups, so a number alone is ambiguous.
 */
namespace Common.Infrastructure.Enums
{
	public enum LuminarGroupPresets
	{
		Basic        = 5,
		Dramatic     = 6,
		Outdoor      = 7,
		Portrait     = 8,
		Street       = 9,
		Travel       = 10,
		AerialInspiredbyDJI   	 = 11,
		AccentAI     = 12,
		Corporate    = 13,
		AnalogStyle  = 14,
		Lifestyle    = 15,
		BWBasic      = 16
	}
}
