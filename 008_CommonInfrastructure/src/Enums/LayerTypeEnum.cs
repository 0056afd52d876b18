/*
 * Layer kinds: an image layer at 0 or an adjustment layer at 1.
 */
namespace Common.Infrastructure.Enums
{

	public enum LayerTypeEnum
	{
		Image = 0,
		Adjustment = 1
	}
}
