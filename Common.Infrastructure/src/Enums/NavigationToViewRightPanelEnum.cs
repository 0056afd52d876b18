/*
 * Right-panel tab to show: Library, Develop or Info.
 */
namespace Common.Infrastructure.Enums
{
	public enum NavigationToViewRightPanelEnum
	{
		Library     = 0,
		Develop     = 1,
		Info        = 2
	}
}
