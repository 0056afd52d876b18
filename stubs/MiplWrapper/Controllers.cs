/*
 * Stand-in for the native image engine (MiplWrapper): the brush and clone-and-stamp controllers
 * a processor makes for one layer, and the settings they are given. They keep their inputs and
 * paint nothing; clearing, filling and inverting a mask change the layer's mask as a whole, and
 * results are the processor's unprocessed image.
 */
using System;
using System.Drawing;

namespace MiplWrapper
{
    public delegate void ImageInpaintProgressDelegate(float progress);

    /// <summary>
    /// Size is the brush's diameter in the units of the points it strokes; Softness runs from 0, a
    /// hard edge, to 1, an edge that fades over the whole radius.
    /// </summary>
    public class BrushSettingWrapper
    {
        public float Size { get; set; }

        public float Softness { get; set; }
    }

    public class MaskSettingWrapper
    {
    }

    /// <summary>
    /// The gradient runs from the start point, where the mask is full, to the end point, where it
    /// is empty; points are fractions of the image's width and height.
    /// </summary>
    public class LinearGradientSettingWrapper
    {
        public PointF StartPoint { get; set; }

        public PointF EndPoint { get; set; }
    }

    /// <summary>
    /// The start point is the centre, where the mask is full, and the end point lies on the edge,
    /// where it is empty; points are fractions of the image's width and height.
    /// </summary>
    public class RadialGradientSettingWrapper
    {
        public PointF StartPoint { get; set; }

        public PointF EndPoint { get; set; }
    }

    public class MiplBrushController : IDisposable
    {
        private readonly MiplImageProcessor _processor;
        private readonly uint _idLayer;
        private BrushSettingWrapper _brushSetting;
        private MaskSettingWrapper _maskSetting;
        private BrushModeEnum _brushMode;
        private ImageOrientationEnum _orientation;

        internal MiplBrushController(MiplImageProcessor processor, uint idLayer)
        {
            _processor = processor;
            _idLayer = idLayer;
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting) => _brushSetting = brushSetting;

        public BrushSettingWrapper GetBrushSetting() => _brushSetting;

        public void SetMaskSetting(MaskSettingWrapper maskSetting) => _maskSetting = maskSetting;

        public void SetBrushMode(BrushModeEnum brushMode) => _brushMode = brushMode;

        public void SetBrushImageOrientation(ImageOrientationEnum imageOrientation) => _orientation = imageOrientation;

        public void ForceDensityFeatherApplying()
        {
        }

        public void StartStroke()
        {
        }

        public void Stroke(Point point)
        {
        }

        public void FinishStroke()
        {
        }

        public void CancelStroke()
        {
        }

        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
        }

        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
        }

        public void ClearMask() => _processor.CreateMaskWithSize(_idLayer, 0f);

        public void FillMask() => _processor.CreateMaskWithSize(_idLayer, 1f);

        /// <summary>
        /// A layer without a mask counts as filled, so inverting it gives a cleared mask.
        /// </summary>
        public void InvertMask()
        {
            var mask = _processor.GetMaskImage(_idLayer);
            if (mask == null)
            {
                ClearMask();
                return;
            }
            for (int i = 0; i < mask.Values.Length; i++)
                mask.Values[i] = (byte)(255 - mask.Values[i]);
            _processor.SetMask(_idLayer, mask);
        }

        public void Dispose()
        {
        }
    }

    public class MiplCloneAndStampController : IDisposable
    {
        private readonly MiplImageProcessor _processor;
        private readonly uint _idLayer;
        private BrushSettingWrapper _brushSetting;
        private BrushModeEnum _brushMode;
        private Point _clonePoint;
        private Point _stampPoint;

        internal MiplCloneAndStampController(MiplImageProcessor processor, uint idLayer)
        {
            _processor = processor;
            _idLayer = idLayer;
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting) => _brushSetting = brushSetting;

        public void SetBrushMode(BrushModeEnum brushMode) => _brushMode = brushMode;

        public void SetClonePoint(Point point) => _clonePoint = point;

        public void SetStampPoint(Point point) => _stampPoint = point;

        public void StartStroke()
        {
        }

        public void Stroke(Point point)
        {
        }

        public void FinishStroke()
        {
        }

        public void CancelStroke()
        {
        }

        public void Preview(Point point)
        {
        }

        public void CancelPreview()
        {
        }

        public Rectangle GetWorkingImageUpdateRect() => Rectangle.Empty;

        public Rectangle GetPreviewUpdateRect() => Rectangle.Empty;

        public MiplImage GetFullResult() => _processor.FullResult();

        public MiplGLImage GetFullGLResultLowRes() => _processor.GLResult(Rectangle.Empty, Size.Empty);

        public MiplGLImage GetLastGLResult(Rectangle processingROI, Size processingSize, Rectangle finalRect) => _processor.GLResult(processingROI, processingSize);

        public MiplGLImage GetGLPreview() => _processor.GLResult(Rectangle.Empty, Size.Empty);

        public void Dispose()
        {
        }
    }
}
