/*
 * Bridges the open document's image storage and application-wide events to the GL view. Original
 * and current image changes, flip/rotate changes, grid line toggles and document content changes
 * each become a local callback or event. Every image or orientation change also reports the
 * current image size, deduplicated against the last size sent. LoadModel subscribes and pushes the
 * present images so a newly attached view is filled at once. UnloadModel first pushes null images
 * to clear the view, then removes every subscription.
 */
namespace Common.GLImageView.Models
{
	using System;
	using System.Drawing;

	using Common.Core.DataModels;
	using Common.Core.Events.DocumentEvents;
	using Common.Core.Interfaces;
	using Common.Infrastructure.Events;
	using Common.Infrastructure.Events.FlipRotateEvents;
	using Common.Infrastructure.Events.UIEvents;
	using Common.Infrastructure.Logics;
	using Common.Infrastructure.Models.FlipRotate;

	using MiplWrapper;

	using Prism.Events;

	public class GLImageModel
	{
		#region Поля

		protected readonly IEventAggregator _eventAggregator;

		private IImageDocument _imageDocument;

		private SubscriptionToken _subscribeImageOrientation;

		private SubscriptionToken _subscribeGrideLinesVisibilityChanged;

		private SubscriptionToken _subscribeDocumentContentChanged;

		/// <summary>
		/// Last size passed to ImageSizeChanged. It starts as the default empty size and is kept
		/// across unload, so reloading an image of the same size sends nothing.
		/// </summary>
		private Size _imageSize;

		#endregion

		#region Действия

		/// <summary>
		/// Событие изменения размера байтового изображения
		/// </summary>
		public Action<Size> ImageSizeChanged;

		/// <summary>
		/// Событие изменения байтового оригинального изображения
		/// </summary>
		public event Action<ImageVary> ImageOriginalChanged;

		/// <summary>
		/// Событие изменения байтового изменяемого изображения
		/// </summary>
		public event Action<ImageVary> ImageCurrentChanged;

		/// <summary>
		///  Событие изменения ориентации изображения
		/// </summary>
		public event Action<ImageOrientationEnum> ImageOrientationChanged;

		public event Action<bool> GridLinesVisibilityChanged;

		/// <summary>
		/// This is a plain delegate field, not an event, so it holds one assigned handler that
		/// receives the whole document on each content change.
		/// </summary>
		public Action<IImageDocument> DocumentContentChanged;

		#endregion

		#region Конструкторы

		public GLImageModel()
		{
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
		}

		#endregion

		#region Методы

		#region Публичные методы

		public void LoadModel(IImageDocument imageDocument)
		{
			_imageDocument = imageDocument;

			if (_imageDocument == null)
			{
				return;
			}

			_imageDocument.ImageStorage.ImageCurrentChanged += OnImageCurrentChanged;
			_imageDocument.ImageStorage.ImageOriginalChanged += OnImageOriginalChanged;
			// Aggregator events are delivered on the UI thread. The tokens are kept because
			// UnloadModel unsubscribes by token.
			_subscribeImageOrientation = _eventAggregator.GetEvent<FlipRotateChanged>().Subscribe(OnFlipRotateEvents, ThreadOption.UIThread);
			_subscribeGrideLinesVisibilityChanged = _eventAggregator.GetEvent<ShowGridLines>().Subscribe(OnGridLinesVisibilityChanged, ThreadOption.UIThread);
			_subscribeDocumentContentChanged = _eventAggregator.GetEvent<DocumentContentChangedEvent>().Subscribe(OnDocumentContentChangedEvent, ThreadOption.UIThread);

			SetCurrentValues();
		}

		private void OnDocumentContentChangedEvent()
		{
			DocumentContentChanged?.Invoke(_imageDocument);
		}

		public void UnloadModel()
		{
			if (_imageDocument == null)
			{
				return;
			}

			// Pushing null through the handlers clears both images in the view. It must happen
			// before _imageDocument is cleared, because the handlers return early without a
			// document.
			OnImageOriginalChanged(null);
			OnImageCurrentChanged(null);
			_imageDocument.ImageStorage.ImageCurrentChanged -= OnImageCurrentChanged;
			_imageDocument.ImageStorage.ImageOriginalChanged -= OnImageOriginalChanged;
			_eventAggregator.GetEvent<FlipRotateChanged>().Unsubscribe(_subscribeImageOrientation);
			_eventAggregator.GetEvent<ShowGridLines>().Unsubscribe(_subscribeGrideLinesVisibilityChanged);
			_eventAggregator.GetEvent<DocumentContentChangedEvent>().Unsubscribe(_subscribeDocumentContentChanged);
			_imageDocument = null;
		}

		private void OnGridLinesVisibilityChanged(bool isGridLinesVisible)
		{
			GridLinesVisibilityChanged?.Invoke(isGridLinesVisible);
		}
		
		private void OnFlipRotateEvents(FlipRotateInfo info)
		{
			// Flip/rotate events are global, so one arriving while no document is loaded is
			// ignored.
			if (info == null || _imageDocument == null)
			{
				return;
			}

			RaiseImageOrientationChanged(info.GetImageOrientation());
			RaiseImageSizeChanged(_imageDocument.ImageStorage.ImageInfo.CurrentImageSize);
		}

		#endregion

		#region Приватные методы

		private void SetCurrentValues()
		{
			if (_imageDocument?.ImageStorage == null)
			{
				return;
			}

			OnImageOriginalChanged(_imageDocument.ImageStorage.ImageOriginal);
			OnImageCurrentChanged(_imageDocument.ImageStorage.ImageCurrent);
		}

		private void OnImageOriginalChanged(ImageVary imageVary)
		{
			if (_imageDocument == null)
			{
				return;
			}

			// The size is raised before the image so the view can resize before it receives the
			// new pixels.
			RaiseImageSizeChanged(_imageDocument.ImageStorage.ImageInfo.CurrentImageSize);
			RaiseImageOriginalChanged(imageVary);
		}

		private void OnImageCurrentChanged(ImageVary imageVary)
		{
			if (_imageDocument == null)
			{
				return;
			}

			RaiseImageSizeChanged(_imageDocument.ImageStorage.ImageInfo.CurrentImageSize);
			RaiseImageCurrentChanged(imageVary);
		}

		private void RaiseImageOrientationChanged(ImageOrientationEnum imageOrientation)
		{
			ImageOrientationChanged?.Invoke(imageOrientation);
		}

		private void RaiseImageOriginalChanged(ImageVary image)
		{
			ImageOriginalChanged?.Invoke(image);
		}

		private void RaiseImageCurrentChanged(ImageVary image)
		{
			ImageCurrentChanged?.Invoke(image);
		}

		private void RaiseImageSizeChanged(Size size)
		{
			// Example: two successive 4000x3000 images raise the size once, and a later 3000x4000
			// image raises it again.
			if (_imageSize == size)
			{
				return;
			}

			ImageSizeChanged?.Invoke(size);
			_imageSize = size;
		}

		#endregion

		#endregion
	}
}
