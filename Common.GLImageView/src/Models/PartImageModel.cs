/*
 * Controls the partial-image previews, which are zoomed renderings of just the visible region.
 * Zoomed original and current images from storage are forwarded only when their processed
 * rectangle matches the rectangle now visible. A matching original is what makes the previews
 * visible. Any move, update start or end, or change in scale, grid size or DPI hides the previews
 * and starts or stops the document's move manager. Whenever the grid or the relevant state info
 * changes, the preview size is read again from the image state.
 */
namespace Common.GLImageView.Models
{
	using System;
	using System.Windows;

	using Common.Core.DataModels;
	using Common.Core.Interfaces;
	using Common.Core.Models.Image;

	public class PartImageModel
	{
		#region Поля

		private IImageDocument _imageDocument;
		private double _scale;
		private double _dpiScale;
		private Size _imagesGridSize;

		#endregion

		#region Действия

		/// <summary>
		/// These are plain delegate fields assigned by the view. GetSizeView is never called in
		/// this class.
		/// </summary>
		public Action<ImageVary> ImageCurrentChanged;
		public Action<ImageVary> ImageOriginalChanged;
		public Action<Size> PartImageSizeChanged;
		public Action<bool> PartImagesVisibleChanged;
		public Func<Size> GetSizeView;

		#endregion

		#region Отлавливание событий

		public void ImageStartChange()
		{
			StartMove();
		}

		public void ImageStopChange()
		{
			StopMove();
		}

		public void GridSizeChanged(Size size)
		{
			RaisePartImageSizeChanged();
		}

		public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
		{
			if (imageStateInfo == null)
			{
				return;
			}

			// Only these three values are compared. A new info object that differs only in other
			// fields neither resizes nor hides the previews.
			if (imageStateInfo.Scale.Equals(_scale) && imageStateInfo.ImagesGridSize == _imagesGridSize && imageStateInfo.DpiScale.Equals(_dpiScale))
			{
				return;
			}

			_imagesGridSize = imageStateInfo.ImagesGridSize;
			_scale = imageStateInfo.Scale;
			_dpiScale = imageStateInfo.DpiScale;
			RaisePartImageSizeChanged();
			// StopMove runs after the size is sent, so it hides the previews and ends any move in
			// progress.
			StopMove();
		}

		#endregion

		#region Методы

		#region Предоставление доступа

		public void LoadModel(IImageDocument imageDocument)
		{
			_imageDocument = imageDocument;

			if (_imageDocument == null)
			{
				return;
			}

			_imageDocument.ImageStorage.ImageOriginalZoomChanged += OnImageOriginalZoomChanged;
			_imageDocument.ImageStorage.ImageCurrentZoomChanged += OnImageCurrentZoomChanged;
			_imageDocument.ImageStorage.ImageState.ImageStateInfoChanged += OnImageStateInfoChanged;
			_imageDocument.ImageStorage.ImageState.ImageUpdated += OnImageUpdated;
			_imageDocument.ImageStorage.ImageState.ImageUpdating += OnImageUpdating;

			SetCurrentValues();
		}

		public void UnloadModel()
		{
			if (_imageDocument == null)
			{
				return;
			}

			_imageDocument.ImageStorage.ImageOriginalZoomChanged -= OnImageOriginalZoomChanged;
			_imageDocument.ImageStorage.ImageCurrentZoomChanged -= OnImageCurrentZoomChanged;
			_imageDocument.ImageStorage.ImageState.ImageStateInfoChanged -= OnImageStateInfoChanged;
			_imageDocument.ImageStorage.ImageState.ImageUpdated -= OnImageUpdated;
			_imageDocument.ImageStorage.ImageState.ImageUpdating -= OnImageUpdating;
			_imageDocument = null;
		}

		private void SetCurrentValues()
		{
			// Each load starts with the previews hidden until a zoomed original matching the
			// visible rectangle arrives.
			RaisePartImagesVisibleChanged(false);
			RaisePartImageSizeChanged();
			StopMove();
		}

		#endregion

		private void OnImageUpdating()
		{
			StartMove();
		}

		private void OnImageUpdated()
		{
			StopMove();
		}

		private void OnImageCurrentZoomChanged(ImageVary imageVary)
		{
			if (_imageDocument == null)
			{
				return;
			}

			if (imageVary == null)
			{
				return;
			}

			// A zoomed image rendered for an earlier visible rectangle, or one without a GL image,
			// is dropped. Unlike the original, a current image never makes the previews visible.
			if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect && imageVary.GLImage != null)
			{
				RaiseImageCurrentChanged(imageVary);
			}
		}

		private void OnImageOriginalZoomChanged(ImageVary imageVary)
		{
			if (_imageDocument == null)
			{
				return;
			}

			if (imageVary == null)
			{
				return;
			}

			if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect && imageVary.GLImage != null)
			{
				RaiseImageOriginalChanged(imageVary);
				RaisePartImagesVisibleChanged(true);
			}
		}

		#region Подписки

		private void RaiseImageCurrentChanged(ImageVary image)
		{
			ImageCurrentChanged?.Invoke(image);
		}

		private void RaiseImageOriginalChanged(ImageVary image)
		{
			ImageOriginalChanged?.Invoke(image);
		}

		private void RaisePartImagesVisibleChanged(bool IsVisible)
		{
			PartImagesVisibleChanged?.Invoke(IsVisible);
		}

		private void RaisePartImageSizeChanged()
		{
			if (_imageDocument == null)
			{
				return;
			}

			var size = _imageDocument.ImageStorage.ImageState.GetPartImageSize();
			PartImageSizeChanged?.Invoke(size);
		}

		private void StartMove()
		{
			RaisePartImagesVisibleChanged(false);
			_imageDocument?.MoveManager?.StartMoveImage();
		}

		private void StopMove()
		{
			RaisePartImagesVisibleChanged(false);
			_imageDocument?.MoveManager?.StopMoveImage();
		}

		#endregion

		#endregion
	}
}
