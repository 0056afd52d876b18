/*
 * Combinable render options; NoSpecialFlag is 0, so HasFlag(NoSpecialFlag) is always true and
 * needs an equality test instead.
 */
using System;

namespace Common.Infrastructure.Enums
{
	[Flags]
	public enum ProcessingRenderEnum
	{
		NoSpecialFlag       = 0x0,
		NoRender            = 0x01,
		RenderOriginal      = 0x02,
		RenderCurrentPart   = 0x04,
		RenderHistogram     = 0x08,
		CopyResultToZoom    = 0x10,
        RenderMask          = 0x20,
    }
}
