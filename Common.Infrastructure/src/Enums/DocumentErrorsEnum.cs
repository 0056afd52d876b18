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
		ShowNotRaw = 4,
		MixImageSize = 5,
		NoFiles = 6,
		FileLoadFailed = 7,
		DocumentNotLoad = 8,
		GeneralException = 9,
		ErrorLoad = 10,
		UnknownError = 11,
		UnexpectedError = 12,
		// Other names the loaders use for the values above.
		None = OK,
		NoError = OK,
		NoErrors = OK,
		Version = VersionError,
		IncorrectFormat = VersionError,
		ShowTrialExpire = PermissionRawError,
	}
}
