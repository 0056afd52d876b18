/*
 * Result of opening a document; OK at 0 means no error.
 */
namespace Common.Infrastructure.Enums
{
	public enum DocumentErrorsEnum
	{
		OK = 0,
		ParsingError = 1,
        PermissionRawError=2,
		VersionError=3,
	}
}
