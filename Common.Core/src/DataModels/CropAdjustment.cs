/*
 * One crop of the document image: angle, location, size and centre of the crop rectangle in
 * image pixels. Two crops with the same values are equal, so a history step that restores the
 * present crop does not crop again.
 */
using System.Drawing;
using Common.Core.Interfaces;

namespace Common.Core.DataModels
{
	public class CropAdjustment : ICropAdjustment
	{
		public double CropAngle { get; set; }
		public Point CropLocation { get; set; }
		public Size CropSize { get; set; }
		public Point CropCenter { get; set; }

		public override bool Equals(object obj)
		{
			return obj is ICropAdjustment other
				&& CropAngle == other.CropAngle
				&& CropLocation == other.CropLocation
				&& CropSize == other.CropSize;
		}

		public override int GetHashCode()
		{
			return CropAngle.GetHashCode() ^ CropLocation.GetHashCode() ^ CropSize.GetHashCode();
		}
	}
}
