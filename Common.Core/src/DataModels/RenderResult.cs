/*
 * Carries the output of one render: original, current and preview images, histogram images, and
 * the processing type and render kind. The render id is fixed at construction.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    public class RenderResult : IRenderResult
    {
        public ImageVary ImageOriginal { get; set; }
        public ImageVary ImageCurrent { get; set; }
        public ImageVary ImagePreview { get; set; }
        public HistogramImages HistogramImages { get; set; }
        public ProcessingTypeEnum ProcessingType { get; set; }
        public ProcessingRenderEnum ProcessingRender { get; set; }
        /// <summary>
        /// This can only be set through the constructor, so it keeps tying the result to the
        /// operation that produced it. The image fields stay settable.
        /// </summary>
        public ulong RenderID { get; private set; }

        public RenderResult(ulong operationID)
        {
            RenderID = operationID;
        }
    }
}
