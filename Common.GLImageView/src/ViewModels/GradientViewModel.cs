/*
 * Turns a drag on the image into a gradient: the press sets the start point, each move sets the
 * end point and asks for a preview, and the release asks for the gradient itself. Points are in
 * image coordinates, fractions of the image's width and height, as the image view hands them to a
 * tool that asks for them. A press and release without a move sets no gradient. The linear
 * gradient runs from the start to the end; the radial one is centred on the start and reaches the
 * end.
 */
using System;
using System.Windows;
using MiplWrapper;

namespace Common.GLImageView.ViewModels
{
	public class GradientViewModel
	{
		#region Fields

		private bool _isDrawing;

		/// <summary>
		/// Set by the first move of a drag, which shows the first preview.
		/// </summary>
		private bool _isMoved;

		#endregion

		#region Properties

		public Point StartPoint { get; private set; }

		public Point EndPoint { get; private set; }

		/// <summary>
		/// True once a drag has set a gradient, until Reset.
		/// </summary>
		public bool IsApplied { get; private set; }

		/// <summary>
		/// Raised with true for each preview during a drag and with false when the drag ends.
		/// </summary>
		public event Action<bool> GradientChanged;

		#endregion

		#region Public methods

		public void StartDraw(Point point)
		{
			_isDrawing = true;
			_isMoved = false;
			StartPoint = point;
			EndPoint = point;
		}

		public void Drawing(Point point)
		{
			if (!_isDrawing)
			{
				return;
			}

			_isMoved = true;
			EndPoint = point;
			GradientChanged?.Invoke(true);
		}

		public void StopDraw()
		{
			if (!_isDrawing)
			{
				return;
			}

			_isDrawing = false;
			if (!_isMoved)
			{
				return;
			}

			IsApplied = true;
			GradientChanged?.Invoke(false);
		}

		public void Reset()
		{
			_isDrawing = false;
			IsApplied = false;
		}

		public LinearGradientSettingWrapper GetLinearGradientSetting()
		{
			return new LinearGradientSettingWrapper
			{
				StartPoint = ToPointF(StartPoint),
				EndPoint = ToPointF(EndPoint),
			};
		}

		public RadialGradientSettingWrapper GetRadialGradientSetting()
		{
			return new RadialGradientSettingWrapper
			{
				StartPoint = ToPointF(StartPoint),
				EndPoint = ToPointF(EndPoint),
			};
		}

		#endregion

		#region Private methods

		private static System.Drawing.PointF ToPointF(Point point)
		{
			return new System.Drawing.PointF((float)point.X, (float)point.Y);
		}

		#endregion
	}
}
