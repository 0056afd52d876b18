/*
 * The crop frame drawn on the image. A press sets one corner and the drag the opposite one; the
 * corners are kept in image coordinates (fractions of the image's width and height, as the image
 * view hands them to a tool that asks for them), held to the image's edges, so the frame stays on
 * the same part of the image while the view zooms or pans. FrameRect is the frame in the image
 * view's units for the view to draw. GetCropAdjustment turns the frame into the crop of the
 * document's image in pixels: the frame is drawn on the image as shown, cropped and turned, so it
 * is turned back into the stored image's orientation and moved by the crop already applied.
 */
using System;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Infrastructure.Common.Document;
using Common.MVVM;
using MiplWrapper;

namespace Common.GLImageView.ViewModels
{
	public class CropViewModel : ObservableItem
	{
		#region Fields

		private IImageState _imageState;

		private Point _startPoint;
		private Point _endPoint;

		/// <summary>
		/// Set from the press that starts a frame until Reset.
		/// </summary>
		private bool _isFrameDrawn;

		private Rect _frameRect;
		private bool _isFrameVisible;

		#endregion

		#region Properties

		public Rect FrameRect
		{
			get { return _frameRect; }
			private set
			{
				if (_frameRect != value)
				{
					_frameRect = value;
					RaisePropertyChanged(() => FrameRect);
				}
			}
		}

		public bool IsFrameVisible
		{
			get { return _isFrameVisible; }
			private set
			{
				if (_isFrameVisible != value)
				{
					_isFrameVisible = value;
					RaisePropertyChanged(() => IsFrameVisible);
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// The frame is drawn on the image of this state; a new load starts without a frame.
		/// </summary>
		public void LoadModel(IImageState imageState)
		{
			UnloadModel();

			_imageState = imageState;
			if (_imageState != null)
			{
				_imageState.ImageStateInfoChanged += OnImageStateInfoChanged;
			}
		}

		public void UnloadModel()
		{
			if (_imageState != null)
			{
				_imageState.ImageStateInfoChanged -= OnImageStateInfoChanged;
				_imageState = null;
			}

			Reset();
		}

		public void StartDraw(Point point)
		{
			_isFrameDrawn = true;
			_startPoint = ClampToImage(point);
			_endPoint = _startPoint;
			ShowFrame();
		}

		public void Drawing(Point point)
		{
			if (!_isFrameDrawn)
			{
				return;
			}

			_endPoint = ClampToImage(point);
			ShowFrame();
		}

		public void Reset()
		{
			_isFrameDrawn = false;
			ShowFrame();
		}

		/// <summary>
		/// Null without a frame at least one pixel wide and high. currentCrop is the crop the
		/// shown image already has, or null; orientation is how the stored image is turned to be
		/// shown. The crop's location is in the stored image's pixels. Example: on a 4000x3000
		/// image shown whole, a frame from (0.125, 0.1) to (0.375, 0.5) gives the crop at (500, 300)
		/// of 1000x1200.
		/// </summary>
		public CropAdjustment GetCropAdjustment(ICropAdjustment currentCrop, ImageOrientationEnum orientation)
		{
			if (!_isFrameDrawn || _imageState == null)
			{
				return null;
			}

			System.Drawing.Size shownSize = _imageState.GetImageSize();
			int left = (int)Math.Round(Math.Min(_startPoint.X, _endPoint.X) * shownSize.Width);
			int right = (int)Math.Round(Math.Max(_startPoint.X, _endPoint.X) * shownSize.Width);
			int top = (int)Math.Round(Math.Min(_startPoint.Y, _endPoint.Y) * shownSize.Height);
			int bottom = (int)Math.Round(Math.Max(_startPoint.Y, _endPoint.Y) * shownSize.Height);
			if (right - left < 1 || bottom - top < 1)
			{
				return null;
			}

			var shownRect = new System.Drawing.Rectangle(left, top, right - left, bottom - top);
			System.Drawing.Size storedSize = MiplFlipRotateHelper.GetFlipRotateSize(shownSize, orientation);
			System.Drawing.Rectangle storedRect = MiplFlipRotateHelper.GeVisualUpdateRect(shownRect, storedSize, GetReverseOrientation(orientation));

			System.Drawing.Point origin = currentCrop?.CropLocation ?? System.Drawing.Point.Empty;
			var location = new System.Drawing.Point(origin.X + storedRect.X, origin.Y + storedRect.Y);

			return new CropAdjustment
			{
				CropLocation = location,
				CropSize = storedRect.Size,
				CropCenter = CropDataConverter.GetCenterCrop(storedRect.Size, location),
			};
		}

		#endregion

		#region Private methods

		private static Point ClampToImage(Point point)
		{
			return new Point(Math.Max(0, Math.Min(1, point.X)), Math.Max(0, Math.Min(1, point.Y)));
		}

		/// <summary>
		/// The orientation that turns the shown image back: a quarter turn one way is undone by a
		/// quarter turn the other way, and every flip and the half turn undo themselves.
		/// </summary>
		private static ImageOrientationEnum GetReverseOrientation(ImageOrientationEnum orientation)
		{
			switch (orientation)
			{
				case ImageOrientationEnum.Right:
					return ImageOrientationEnum.Left;
				case ImageOrientationEnum.Left:
					return ImageOrientationEnum.Right;
				default:
					return orientation;
			}
		}

		private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
		{
			ShowFrame();
		}

		/// <summary>
		/// The image view measures points from the image area's top left corner.
		/// </summary>
		private void ShowFrame()
		{
			if (!_isFrameDrawn || _imageState == null)
			{
				IsFrameVisible = false;
				return;
			}

			FrameRect = new Rect(_imageState.GetPixelPointFromImagePoint(_startPoint), _imageState.GetPixelPointFromImagePoint(_endPoint));
			IsFrameVisible = true;
		}

		#endregion
	}
}
