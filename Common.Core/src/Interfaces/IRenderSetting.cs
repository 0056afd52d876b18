/*
 * Describes a render request: the render kind and the result image size.
 */
using Common.Infrastructure.Enums;
using System.Drawing;

namespace Common.Core.Interfaces;

public interface IRenderSetting
{
    ProcessingRenderEnum ProcessingRender { get; set; }

    Size ImageResultSize { get; set; }
}
