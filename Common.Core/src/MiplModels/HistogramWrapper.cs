/*
 * Wraps one native MiplHistogram made with the histogram background colour, and turns its
 * per-channel images of a result image into the HistogramImages the views read.
 */
using System.Drawing;
using Common.Core.DataModels;
using MiplWrapper;

namespace Common.Core.MiplModels
{
	public class HistogramWrapper
	{
		private readonly MiplHistogram _histogram;

		public HistogramWrapper(Color background)
		{
			_histogram = new MiplHistogram(background);
		}

		public HistogramImages GenerateHistograms(MiplImage image)
		{
			var images = _histogram.GenerateHistograms(image);
			return new HistogramImages(images.Gray, images.Red, images.Green, images.Blue);
		}
	}
}
