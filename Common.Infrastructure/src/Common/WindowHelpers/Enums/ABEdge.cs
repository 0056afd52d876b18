/*
 * Screen edge codes stored in the app bar uEdge field.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
	public enum ABEdge : int
	{
		ABE_LEFT    = 0,
		ABE_TOP     = 1,
		ABE_RIGHT   = 2,
		ABE_BOTTOM  = 3
	}
}
