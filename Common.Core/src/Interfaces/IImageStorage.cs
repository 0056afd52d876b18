/*
 * Holds one document's image variants: original and current, each at full size and at zoom size.
 * It also holds the histogram images, crop adjustment, view state, image info and flip/rotate
 * info. Each image slot has a change event paired with an On...Changed method that takes the same
 * payload type. SetImageSize and UpdateImageSize set and refresh the stored size, the latter
 * optionally from a FlipRotateInfo.
 */
using System;
using Common.Core.DataModels;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Хранилище изображений
	/// </summary>
	public interface IImageStorage : IDisposable
	{
		ImageVary ImageOriginal { get; set; }

		ImageVary ImageCurrent { get; set; }

		ImageVary ImageOriginalZoom { get; set; }

		ImageVary ImageCurrentZoom { get; set; }

		HistogramImages HistogramImages { get; set; }

		ICropAdjustment CropAdjustment { get; set; }

		IImageState ImageState { get; set; }

		ImageInfo ImageInfo { get; set; }

		FlipRotateInfo FlipRotateInfo { get; set; }

		event Action<ImageVary> ImageOriginalChanged;

		event Action<ImageVary> ImageCurrentChanged;

		event Action<ImageVary> ImageOriginalZoomChanged;

		event Action<ImageVary> ImageCurrentZoomChanged;

		/// <summary>
		/// The part-zoom event has no matching property; only this event and
		/// OnImageCurrentPartZoomChanged exist for it.
		/// </summary>
		event Action<ImageVary> ImageCurrentPartZoomChanged;

		event Action<HistogramImages> HistogramImagesChanged;

		/// <summary>
		/// GetImageInfo takes a layer, while SetImageInfo takes none, so reading and writing are
		/// not symmetric.
		/// </summary>
		ImageInfo GetImageInfo(ILayer layer);

		void SetImageInfo(ImageInfo _imageInfo);

		/// <summary>
		/// Инициализация
		/// </summary>
		/// <param name="imageSize">Размер изображения</param>
		void SetImageSize(System.Drawing.Size imageSize);

		void UpdateImageSize(FlipRotateInfo flipRotateInfo = null);

		void OnImageOriginalChanged(ImageVary imageVary);

		void OnImageCurrentChanged(ImageVary imageVary);

		void OnImageOriginalZoomChanged(ImageVary imageVary);

		void OnImageCurrentZoomChanged(ImageVary imageVary);

		void OnImageCurrentPartZoomChanged(ImageVary imageVary);

		void OnHistogramImagesChanged(HistogramImages histogramImages);

		/// <summary>
		/// Hides IDisposable.Dispose with the same signature, so a single public Dispose method in
		/// an implementing class satisfies both.
		/// </summary>
		new void Dispose();
	}
}
