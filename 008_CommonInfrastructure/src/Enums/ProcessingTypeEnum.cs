/*
 * One bit per processing target; with no Flags attribute, 0x3 prints as 3.
 */
namespace Common.Infrastructure.Enums
{
	public enum ProcessingTypeEnum
	{
		FitToScreen        = 0x0001,
		Low                = 0x0002,
		Zoom               = 0x0004,
		Preset             = 0x0008,
		CopyMain           = 0x0010,
		Main               = 0x0020,
		CloneAndStamp      = 0x0040
	}
}
