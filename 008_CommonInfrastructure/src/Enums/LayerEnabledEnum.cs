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
	}
}
