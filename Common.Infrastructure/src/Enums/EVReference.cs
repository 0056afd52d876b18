/*
 * Which exposure value in a bracket set serves as the reference.
 */
namespace Common.Infrastructure.Enums
{
	public enum EVReference
	{
		LowestEV  = 0,
		MediumEV  = 1,
		HighestEV = 2
	}
}
