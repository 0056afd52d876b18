/*
 * Zoom choices: fit the image to the view, or show it at 100 percent.
 */
namespace Common.Infrastructure.Enums
{
	public enum ZoomModeEnum
	{
		Fit     = 0,
		Zoom100 = 1,
	}
}
