/*
 * Carries the histogram images of one render, one per channel: gray, red, green and blue. The
 * curves panel shows the one of its selected channel.
 */
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels
{
    public class HistogramImages
    {
        public BitmapSource HistogramCurvesGray { get; private set; }
        public BitmapSource HistogramCurvesRed { get; private set; }
        public BitmapSource HistogramCurvesGreen { get; private set; }
        public BitmapSource HistogramCurvesBlue { get; private set; }

        public HistogramImages(BitmapSource gray, BitmapSource red, BitmapSource green, BitmapSource blue)
        {
            HistogramCurvesGray = gray;
            HistogramCurvesRed = red;
            HistogramCurvesGreen = green;
            HistogramCurvesBlue = blue;
        }
    }
}
