/*
 * Forwards brush input from the view to the drawing callbacks supplied by control settings. When
 * the configured coordinate system is Image, each pointer position is first converted into image
 * coordinates. LoadModel must run before any Raise method, because it captures the callbacks, the
 * coordinate system and the image state used for that conversion. UnloadModel clears only the
 * callbacks, so later raises do nothing.
 */
namespace Common.GLImageView.Models
{
	using System;
	using System.Windows;

	using Common.Core.Interfaces;
	using Common.ImageView.Enums;
	using Common.ImageView.Interfaces;

	public class BrushModel
	{
		private IImageState _imageState;

		private Action<Point> StartDraw;

		private Action<Point> Drawing;

		private Action<Point> Moving;

		private Action StopDraw;

		private CoordinateSystemEnum CoordinateSystem;

		public void LoadModel(IControlSettings controlSettings, IImageState imageState)
		{
			_imageState = imageState;
			StartDraw = controlSettings.StartDraw;
			Drawing = controlSettings.Drawing;
			Moving = controlSettings.Moving;
			StopDraw = controlSettings.StopDraw;
			CoordinateSystem = controlSettings.CoordinateSystem;
		}

		public void UnloadModel()
		{
			StartDraw = null;
			Drawing = null;
			Moving = null;
			StopDraw = null;
		}

		public void RaiseStopDraw()
		{
			StopDraw?.Invoke();
		}

		public void RaiseDrawing(Point point)
		{
			// In Image mode the view point goes through GetImagePoint on the image state.
			// Otherwise it is passed on unchanged.
			if (CoordinateSystem == CoordinateSystemEnum.Image)
			{
				var imagePoint = _imageState.GetImagePoint(point);
				Drawing?.Invoke(imagePoint);
			}
			else
			{
				Drawing?.Invoke(point);
			}
		}

		public void RaiseMoving(Point point)
		{
			if (CoordinateSystem == CoordinateSystemEnum.Image)
			{
				var imagePoint = _imageState.GetImagePoint(point);
				Moving?.Invoke(imagePoint);
			}
			else
			{
				Moving?.Invoke(point);
			}
		}

		public void RaiseStartDraw(Point point)
		{
			if (CoordinateSystem == CoordinateSystemEnum.Image)
			{
				var imagePoint = _imageState.GetImagePoint(point);
				StartDraw?.Invoke(imagePoint);
			}
			else
			{
				StartDraw?.Invoke(point);
			}
		}
	}
}
