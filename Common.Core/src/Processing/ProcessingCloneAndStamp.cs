/*
 * Drives a clone-and-stamp retouching brush for one layer and turns its output into render
 * results. CreateMiplCloneAndStampController binds a controller to a layer. Every brush call does
 * nothing until then, and again after ResetCloneAndStampBrush or Dispose drop the controller.
 * Callers set brush settings, mode and clone point, then call StartCloneAndStampBrush,
 * StrokeCloneAndStamp once per point, and FinishCloneAndStampBrush or CancelCloneAndStampBrush,
 * with preview calls in between. Render fetches the controller's latest working image and preview,
 * then raises the started and finished events carrying both.
 */
using System.Drawing;
using Common.Core.DataModels;
using Common.Core.MiplModels;
using Common.Infrastructure.Enums;
using MiplWrapper;
using System.Windows;
using Common.Infrastructure.Models.FlipRotate;
using Point = System.Windows.Point;

namespace Common.Core.Processing
{
    public class ProcessingCloneAndStamp : Processing
    {
        #region Privates

        private CloneAndStampControllerWrapper _cloneAndStampController;

        #endregion

        /// <summary>
        /// The base gets a transparent colour and placeholder strings as its settings. The image
        /// processor passed in is attached here, before any controller is created.
        /// </summary>
        public ProcessingCloneAndStamp(MiplImageProcessor miplProcessor, FlipRotateInfo flipRotateInfo)
            : base(ProcessingTypeEnum.CloneAndStamp, new ProcessingSettings(Color.Transparent, "not used", "not used"), flipRotateInfo)
        {
            SetMiplImageProcessor(miplProcessor);
        }

        /// <summary>
        /// Binds the brush to the given layer. Until this runs, the brush methods below return
        /// without effect and the result getters return null.
        /// </summary>
        public override void CreateMiplCloneAndStampController(uint idLayer)
        {
            _cloneAndStampController?.Dispose();
            _cloneAndStampController = null;
            _cloneAndStampController = ProcessorWrapper.CreateCloneAndStampController(idLayer);
        }

        public override void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetBrushSetting(brushSetting);
        }

        public override void SetCloneAndStampBrushMode(BrushModeEnum brushMode)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetBrushMode(brushMode);
        }

        public override void SetClonePoint(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetClonePoint(point);
        }

        public override void SetStampPoint(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetStampPoint(point);
        }

        public override void StartCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // The pending preview is discarded before starting, stroking or finishing, so the
            // hover preview does not stand over the working image while it changes.
            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.StartStroke();
        }

        public override void FinishCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.FinishStroke();
        }

        public override void CancelCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // Unlike the other stroke calls, this does not cancel the preview. A visible preview
            // outlives a cancelled stroke until CancelPreviewCloneAndStamp or the next stroke
            // call.
            _cloneAndStampController.CancelStroke();
        }

        public override void StrokeCloneAndStamp(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.Stroke(point);
        }

        public override void PreviewCloneAndStamp(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // Shows the brush at a point without changing the working image. Its area is what
            // GetCloneAndStampUpdateRect falls back to when the working image reports no update.
            _cloneAndStampController.Preview(point);
        }

        public override void CancelPreviewCloneAndStamp()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.CancelPreview();
        }

        public override void ResetCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // The preview is cancelled before disposal, and the field is cleared so every brush
            // method goes back to doing nothing until a new controller is created.
            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.Dispose();
            _cloneAndStampController = null;
        }

        public override MiplImage GetCloneAndStampFullResult()
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            return _cloneAndStampController.GetFullResult();
        }

        /// <summary>
        /// Returns the whole result at low resolution as an ImageVary with empty rectangles, so
        /// only its GL image carries data. Returns null without a controller.
        /// </summary>
        public ImageVary GetFullResultLowRes()
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            MiplGLImage glImage = _cloneAndStampController.GetFullGLResultLowRes();
            return new ImageVary(System.Drawing.Rectangle.Empty, System.Drawing.Rectangle.Empty, null, false)
            {
                GLImage = glImage
            };
        }

        public override void Render(ulong operationID, RenderSetting renderSettings)
        {
            // Full renders are ignored here, and no started or finished event is raised for them.
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.Full))
            {
                return;
            }

            var renderResult = new RenderResult(operationID)
            {
                ProcessingType = ProcessingType,
                ProcessingRender = renderSettings.ProcessingRender
            };

            // For renders other than Update, the final rectangle stays empty and is passed on to
            // RenderCloneAndStamp as it is.
            var finalRect = Rectangle.Empty;
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.Update))
            {
                // An Update render covers only the changed area. If neither the working image nor
                // the preview reports one, the render ends before any event is raised.
                finalRect = GetCloneAndStampUpdateRect();
                if (finalRect == Rectangle.Empty)
                {
                    return;
                }

                // Only the origin is clamped: an update rect of (-5, 10, 40, 40) becomes (0, 10,
                // 40, 40), keeping its width and height.
                if (finalRect.X < 0)
                {
                    finalRect.X = 0;
                }

                if (finalRect.Y < 0)
                {
                    finalRect.Y = 0;
                }
            }

            // The processing size is adjusted for the current flip and rotation before it is
            // compared with the update rect. An update area wider or taller than that size ends
            // the render silently. With an empty final rect the comparison is against 0 by 0.
            var flipRotateSize = MiplFlipRotateHelper.GetFlipRotateSize(renderSettings.ImageProcessorSettings.ProcessingSize,
                _flipRotateInfo.GetImageOrientation());
            if (flipRotateSize.Width < finalRect.Width || flipRotateSize.Height < finalRect.Height)
            {
                return;
            }

            // Raised only after every skip check, so a skipped render raises neither event.
            RaiseRenderStarted(renderSettings);

            var working = RenderCloneAndStamp(renderSettings, finalRect);
            var preview = RenderCloneAndStampPreview(renderSettings);

            // The working image serves as both the current and the original image; the preview
            // travels separately.
            renderResult.ImageCurrent = working;
            renderResult.ImageOriginal = working;
            renderResult.ImagePreview = preview;
            RaiseRenderFinished(renderResult);
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first, then the controller is disposed and cleared. A second call
            // finds null and does nothing more for the controller.
            base.Dispose(disposing);
            _cloneAndStampController?.Dispose();
            _cloneAndStampController = null;
        }

        #region Private Clone and Stamp

        /// <summary>
        /// Prefers the working image's pending update area and falls back to the preview's. Returns
        /// Rectangle.Empty when there is no controller.
        /// </summary>
        private Rectangle GetCloneAndStampUpdateRect()
        {
            if (_cloneAndStampController == null)
            {
                return Rectangle.Empty;
            }

            var rect = _cloneAndStampController.GetWorkingImageUpdateRect();
            if (!rect.IsEmpty)
            {
                return rect;
            }

            return _cloneAndStampController.GetPreviewUpdateRect();
        }

        private ImageVary RenderCloneAndStamp(RenderSetting renderSettings, Rectangle finalRect)
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            // Asks the controller for its latest result within the processing ROI at the
            // processing size, limited to finalRect. The ImageVary records the same ROI and
            // rectangle so consumers know where the result lands.
            var glImage = _cloneAndStampController.GetLastGLResult(renderSettings.ImageProcessorSettings.ProcessingROI,
                renderSettings.ImageProcessorSettings.ProcessingSize, finalRect);
            return new ImageVary(renderSettings.ImageProcessorSettings.ProcessingROI, finalRect, null, false)
            {
                GLImage = glImage
            };
        }

        private ImageVary RenderCloneAndStampPreview(RenderSetting renderSettings)
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            var glImage = _cloneAndStampController.GetGLPreview();
            // The preview is recorded with the processing ROI as both rectangles, that is, as
            // covering the whole region being rendered.
            return new ImageVary(renderSettings.ImageProcessorSettings.ProcessingROI, renderSettings.ImageProcessorSettings.ProcessingROI, null, false)
            {
                GLImage = glImage
            };
        }

        #endregion
    }
}
