/*
 * Crop frame modes, with the fixed ratios after Mode_Custom.
 */
namespace Common.Infrastructure.Enums
{
	public enum CropModeEnum
	{
        Mode_Free,
		Mode_Original,
		Mode_Transposed,
		Mode_FacebookCover,
		Mode_FacebookFeed,
        Mode_Custom,

        Mode_16_10,
        Mode_16_9,
        Mode_11_85,
        Mode_7_5,
        Mode_5_4,
        Mode_4_3,
        Mode_3_2,
        Mode_1_1,

        /// <summary>
        /// The portrait ratios mirror the landscape list in reverse, so Mode_16_10 pairs with
        /// Mode_10_16.
        /// </summary>
        Mode_2_3,
        Mode_3_4,
        Mode_4_5,
        Mode_5_7,
        Mode_85_11,
        Mode_9_16,
        Mode_10_16
	}
}
