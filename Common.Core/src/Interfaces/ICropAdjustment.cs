/*
 * Read-only view of a crop: its angle, the pixel location and size of the crop rectangle.
 */
using System.Drawing;

namespace Common.Core.Interfaces
{
	public interface ICropAdjustment
	{
		double CropAngle { get; }
		Point CropLocation { get; }
		Size CropSize { get; }
	}
}
