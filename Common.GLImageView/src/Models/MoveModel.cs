/*
 * Passes zoom, pan and zoom mode requests from the view to the loaded image state. Every call is a
 * no-op while no state is loaded.
 */
namespace Common.GLImageView.Models
{
	using System.Windows;

	using Common.Core.Interfaces;
	using Common.Infrastructure.Enums;

	public class MoveModel
	{
		#region Поля

		private IImageState _imageState;

		#endregion

		#region Методы

		#region Публичные методы

		public void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
		{
			if (_imageState == null)
			{
				return;
			}

			_imageState.ZoomScaleToPointChange(scaleDelta, newPosition);
		}

		public void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newZoomPosition)
		{
			if (_imageState == null)
			{
				return;
			}

			_imageState.ZoomToPointWithZoomModeChange(zoomMode, newZoomPosition);
		}

		public void MoveImage(Vector offset, Point currentPosition)
		{
			if (_imageState == null)
			{
				return;
			}

			_imageState.MoveImage(offset, currentPosition);
		}

		public void ZoomModeChange(ZoomModeEnum zoomMode)
		{
			if (_imageState == null)
			{
				return;
			}

			_imageState.ZoomModeChange(zoomMode);
		}

		public bool IsCanMoveImage()
		{
			if (_imageState == null)
			{
				// With no state loaded, the image is reported as not movable.
				return false;
			}

			return _imageState.IsCanMoveImage();
		}

		#endregion

		#region Приватные методы

		/// <summary>
		/// Must be called before the zoom and move methods take effect. A null argument behaves
		/// like UnloadModel.
		/// </summary>
		public void LoadModel(IImageState imageState)
		{
			_imageState = imageState;
		}

		public void UnloadModel()
		{
			_imageState = null;
		}

		#endregion

		#endregion
	}
}
