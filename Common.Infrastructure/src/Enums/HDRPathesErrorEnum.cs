/*
 * Result of validating the files chosen for HDR; Ok at 0, otherwise one reason.
 */
namespace Common.Infrastructure.Enums
{
    public enum HDRPathesErrorEnum
    {
		Ok = 0,
		NoFilesToOpen=1,
        Permission3Images=2,
        PermissionNoRaw=3,
		NotRecognizedFileFormat=4,
		DifferentExtensions=5,
		DifferentSize=6,
		DifferentOrientation=7,
		DifferentDepth=8,
    }
}
