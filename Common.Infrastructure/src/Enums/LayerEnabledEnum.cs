/*
 * Whether a layer is enabled, or disabled by the hierarchy or by the user.
 */
namespace Common.Infrastructure.Enums
{
	public enum LayerEnabledEnum
	{
		Enable = 0,
		DisableInHierarchy = 1,
		DisableByUser = 2,
		// Other names the layers, filters and their serializers use for the same states.
		Enabled = Enable,
		On = Enable,
		Active = Enable,
		None = Enable,
		Invisible = DisableInHierarchy,
		Disabled = DisableByUser,
		DisabledInParameters = DisableByUser,
		OnlyVisible = DisableByUser,
	}
}
