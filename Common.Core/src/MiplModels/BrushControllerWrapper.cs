/*
 * Wraps one native MiplBrushController, made by the processor for a single layer, and forwards the
 * brush, mask and gradient calls to it with the same arguments. The layer id is kept so the
 * processing can tell which layer the brush works on. Stroke points arrive in WPF coordinates and
 * are rounded to the engine's pixel points. Dispose releases the native controller once.
 */
using System;
using MiplWrapper;

namespace Common.Core.MiplModels
{
	public class BrushControllerWrapper : IDisposable
	{
		MiplBrushController _controller;
		private bool _disposed;

		/// <summary>
		/// The layer whose mask this controller paints.
		/// </summary>
		public uint IdLayer { get; }

		public BrushControllerWrapper(MiplBrushController controller, uint idLayer)
		{
			_controller = controller;
			IdLayer = idLayer;
		}

		/// <summary>
		/// Starts the controller with brush settings saved from an earlier one.
		/// </summary>
		public BrushControllerWrapper(MiplBrushController controller, BrushSettingWrapper settings, uint idLayer) : this(controller, idLayer)
		{
			_controller.SetBrushSetting(settings);
		}

		public BrushSettingWrapper GetBrushSetting()
		{
			return _controller.GetBrushSetting();
		}

		public void SetBrushSetting(BrushSettingWrapper brushSetting)
		{
			_controller.SetBrushSetting(brushSetting);
		}

		public void SetMaskSetting(MaskSettingWrapper maskSetting)
		{
			_controller.SetMaskSetting(maskSetting);
		}

		public void ForceDensityFeatherApplying()
		{
			_controller.ForceDensityFeatherApplying();
		}

		public void SetBrushMode(BrushModeEnum brushMode)
		{
			_controller.SetBrushMode(brushMode);
		}

		public void SetBrushImageOrientation(ImageOrientationEnum imageOrientation)
		{
			_controller.SetBrushImageOrientation(imageOrientation);
		}

		public void StartStroke()
		{
			_controller.StartStroke();
		}

		public void Stroke(System.Windows.Point point)
		{
			_controller.Stroke(new System.Drawing.Point((int)Math.Round(point.X), (int)Math.Round(point.Y)));
		}

		public void FinishStroke()
		{
			_controller.FinishStroke();
		}

		public void CancelStroke()
		{
			_controller.CancelStroke();
		}

		public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
		{
			_controller.ApplyLinearGradient(setting, isPreview);
		}

		public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
		{
			_controller.ApplyRadialGradient(setting, isPreview);
		}

		public void ClearMask()
		{
			_controller.ClearMask();
		}

		public void FillMask()
		{
			_controller.FillMask();
		}

		public void InvertMask()
		{
			_controller.InvertMask();
		}

		public void Dispose()
		{
			if (_disposed) return;
			_controller.Dispose();
			_controller = null;
			_disposed = true;
		}
	}
}
