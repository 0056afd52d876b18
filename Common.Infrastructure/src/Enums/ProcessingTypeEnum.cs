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
		CloneAndStamp      = 0x0040,
		/// <summary>
		/// Preview of the full-screen mode, the only processing that renders in low resolution.
		/// </summary>
		FullScreenPreview  = 0x0080,
		/// <summary>
		/// Copy of the main processing that renders the colour picker's patch.
		/// </summary>
		PickerRender       = 0x0100,
		LowResultZoom      = Low,
		PresetRendering    = Preset,
		PROCESSING_SRC_SAVE = CopyMain
	}
}
