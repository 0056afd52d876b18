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
		/// <summary>
		/// A render for the zoom view.
		/// </summary>
		Zoom                = 0x40,
		/// <summary>
		/// The mask's properties changed; a render that draws the mask clears it from its result.
		/// </summary>
		MaskPropertyChanged = 0x80,
		/// <summary>
		/// A render of the whole processing; the clone-and-stamp processing skips it.
		/// </summary>
		Full                = 0x100,
		NoOperations        = NoSpecialFlag,
		CanceledRender      = NoRender,
		Null                = NoRender,
		Original            = RenderOriginal,
		RenderOnlyUpdatedRect = RenderCurrentPart,
		Part                = RenderCurrentPart,
		Update              = RenderCurrentPart,
		Histogram           = RenderHistogram,
		ZoomImages          = CopyResultToZoom,
		Mask                = RenderMask,
		/// <summary>
		/// A render after layer operations: the current image and its histograms.
		/// </summary>
		ExecuteLayersOperationUsingImageStorage = RenderHistogram,
		/// <summary>
		/// A render after loading or a forced render: the current and original images and the
		/// histograms.
		/// </summary>
		LayerOperationsWaitRender = RenderOriginal | RenderHistogram,
		/// <summary>
		/// A render after a crop, which changes both the layers and the original behind them.
		/// </summary>
		LAYERS_AND_BACKGROUND = RenderOriginal | RenderHistogram,
		/// <summary>
		/// A clone-and-stamp render of the changed part of the layers and the brush.
		/// </summary>
		MASK_AND_LAYERS     = RenderCurrentPart | RenderMask,
    }
}
