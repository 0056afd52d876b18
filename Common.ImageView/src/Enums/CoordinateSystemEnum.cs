/*
 * How the image view hands pointer positions to a tool's drawing callbacks: as they are, in the
 * view's units relative to the image area, or converted into image coordinates (0..1 across the
 * image).
 */
namespace Common.ImageView.Enums
{
	public enum CoordinateSystemEnum
	{
		View  = 0,
		Image = 1,
	}
}
