/*
 * Preset group numbers that start at 5, after the shared groups 1 to 4 in GroupPresets.
 */
namespace Common.Infrastructure.Enums
{
	public enum AuroraGroupPresets
	{
		Architecture = 5,
		Artistic     = 6,
		Dramatic     = 7,
		Essentials   = 8,
		Landscape    = 9,

		SergeRamelli    = 10,
		TreyRatcliff    = 11,
		RandyVanDuinen  = 12
	}
}
