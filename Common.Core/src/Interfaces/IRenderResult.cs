/*
 * Carries one finished render to the viewer: original, current and preview images, histograms, the
 * processing type and render kind that produced it, and a read-only RenderID.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces;

/// <summary>
///  Contains information about image for viewer
/// </summary>
public interface IRenderResult
{
    ImageVary ImageOriginal { get; set; }

    ImageVary ImageCurrent { get; set; }

    ImageVary ImagePreview { get; set; }

    HistogramImages HistogramImages { get; set; }

    ProcessingTypeEnum ProcessingType { get; set; }

    ProcessingRenderEnum ProcessingRender { get; set; }

    ulong RenderID { get; }
}
