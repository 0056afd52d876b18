/*
 * Ghost reduction strength, from Low at 0 up to Highest at 3.
 */
namespace Common.Infrastructure.Enums
{
	public enum GhostReductionAmount
	{
		Low     = 0,
		Medium  = 1,
		High    = 2,
		Highest = 3
	}
}
