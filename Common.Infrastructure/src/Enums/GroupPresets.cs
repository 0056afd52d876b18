/*
 * Shared preset groups 1 to 4; the editor-specific group numbers continue from 5. UserPresets is
 * User. NaturalLook and VividLook are collections that neither editor's catalogue holds: their
 * negative numbers match no group, so selecting them finds nothing.
 */
namespace Common.Infrastructure.Enums
{
	public enum GroupPresets
	{
		All      = 1,
		User     = 2,
		Favorite = 3,
		More     = 4,
		UserPresets = User,
		NaturalLook = -2,
		VividLook   = -3,
	}
}
