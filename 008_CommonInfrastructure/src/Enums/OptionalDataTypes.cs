/*
 * Payload kinds for optional data, with None at 0 for no payload.
 */
namespace Common.Infrastructure.Enums
{
	public enum OptionalDataTypes
	{
		None            = 0,
		ArrayReal       = 1,
		Image           = 2,
		ArrayParameter  = 3,
		String          = 4,
		NamedString     = 5
	}
}
