/*
 * Wraps one native MiplCloneAndStampController, made by the processor for a single layer, and
 * forwards the brush, clone point, stroke and preview calls to it with the same arguments. It hands
 * back the controller's results: the full result image, the GL images of the working result and
 * the preview, and the areas each of them changed. Points arrive in WPF coordinates and are
 * rounded to the engine's pixel points. Dispose releases the native controller once.
 */
using System;
using System.Drawing;
using MiplWrapper;

namespace Common.Core.MiplModels
{
	public class CloneAndStampControllerWrapper : IDisposable
	{
		MiplCloneAndStampController _controller;
		private bool _disposed;

		/// <summary>
		/// The layer the clone-and-stamp brush works on.
		/// </summary>
		public uint IdLayer { get; }

		public CloneAndStampControllerWrapper(MiplCloneAndStampController controller, uint idLayer)
		{
			_controller = controller;
			IdLayer = idLayer;
		}

		public void SetBrushSetting(BrushSettingWrapper brushSetting)
		{
			_controller.SetBrushSetting(brushSetting);
		}

		public void SetBrushMode(BrushModeEnum brushMode)
		{
			_controller.SetBrushMode(brushMode);
		}

		public void SetClonePoint(System.Windows.Point point)
		{
			_controller.SetClonePoint(ToPixel(point));
		}

		public void SetStampPoint(System.Windows.Point point)
		{
			_controller.SetStampPoint(ToPixel(point));
		}

		public void StartStroke()
		{
			_controller.StartStroke();
		}

		public void Stroke(System.Windows.Point point)
		{
			_controller.Stroke(ToPixel(point));
		}

		public void FinishStroke()
		{
			_controller.FinishStroke();
		}

		public void CancelStroke()
		{
			_controller.CancelStroke();
		}

		public void Preview(System.Windows.Point point)
		{
			_controller.Preview(ToPixel(point));
		}

		public void CancelPreview()
		{
			_controller.CancelPreview();
		}

		public Rectangle GetWorkingImageUpdateRect()
		{
			return _controller.GetWorkingImageUpdateRect();
		}

		public Rectangle GetPreviewUpdateRect()
		{
			return _controller.GetPreviewUpdateRect();
		}

		public MiplImage GetFullResult()
		{
			return _controller.GetFullResult();
		}

		public MiplGLImage GetFullGLResultLowRes()
		{
			return _controller.GetFullGLResultLowRes();
		}

		/// <summary>
		/// The latest working result inside the processing ROI at the processing size, limited to
		/// finalRect.
		/// </summary>
		public MiplGLImage GetLastGLResult(Rectangle processingROI, Size processingSize, Rectangle finalRect)
		{
			return _controller.GetLastGLResult(processingROI, processingSize, finalRect);
		}

		public MiplGLImage GetGLPreview()
		{
			return _controller.GetGLPreview();
		}

		public void Dispose()
		{
			if (_disposed) return;
			_controller.Dispose();
			_controller = null;
			_disposed = true;
		}

		private static Point ToPixel(System.Windows.Point point)
		{
			return new Point((int)Math.Round(point.X), (int)Math.Round(point.Y));
		}
	}
}
