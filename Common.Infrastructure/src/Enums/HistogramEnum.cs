/*
 * Histogram channels, one bit each.
 */
namespace Common.Infrastructure.Enums
{
	public enum HistogramEnum
    {
        HistogramTypeRed  = 0x1,
        HistogramTypeGreen = 0x2,
        HistogramTypeBlue = 0x4,
        HistogramTypeGray = 0x8,
        /// <summary>
        /// 0x17 is 0x1|0x2|0x4|0x10, which is red, green, blue and 0x10, without gray.
        /// </summary>
        HistogramTypeMix = 0x17,
        Red = HistogramTypeRed,
        Green = HistogramTypeGreen,
        Blue = HistogramTypeBlue,
        Gray = HistogramTypeGray
    }
}
