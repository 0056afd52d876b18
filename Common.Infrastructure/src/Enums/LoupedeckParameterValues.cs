/*
 * Reserved values of the console's preset-group parameter; any other value is a position in the
 * group list, so the reserved ones are negative.
 */
namespace Common.Infrastructure.Enums
{
	public enum LoupedeckParameterValues
	{
		NaturalLook  = -1,
		DynamicRange = -2,
	}
}
