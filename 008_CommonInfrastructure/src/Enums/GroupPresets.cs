/*
 * Shared preset groups 1 to 4; the editor-specific group numbers continue from 5.
 */
namespace Common.Infrastructure.Enums
{
	public enum GroupPresets
	{
		All      = 1,
		User     = 2,
		Favorite = 3,
		More     = 4,
	}
}
