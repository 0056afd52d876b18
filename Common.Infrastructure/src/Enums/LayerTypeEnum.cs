/*
 * Layer kinds: an image layer at 0 or an adjustment layer at 1.
 */
namespace Common.Infrastructure.Enums
{

	public enum LayerTypeEnum
	{
		Image = 0,
		Adjustment = 1,
		// Other names the layers and filter catalogues use for the same two kinds.
		Background = Image,
		Photo = Image,
		ImageLayer = Image,
		PipelineLayer = Image,
		Adjust = Adjustment,
		Filter = Adjustment,
		Normal = Adjustment
	}
}
