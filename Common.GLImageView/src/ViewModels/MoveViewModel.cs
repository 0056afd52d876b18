/*
 * Pans and zooms the image with the mouse for the image view. A press where the image can move
 * starts a drag that holds the mouse; each move shifts the image by the pointer's travel since the
 * previous move, and the release ends the drag. StartMoveImage and StopMoveImage bracket each drag
 * for the owner. A double click switches between fit and 100% around the clicked point, and the
 * wheel zooms one step around the pointer. Positions are taken relative to the element the mouse
 * events come from, the image area, in which the image state measures them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.GLImageView.Models;
using Common.ImageView.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.GLImageView.ViewModels
{
	public class MoveViewModel
	{
		#region Fields

		private readonly MoveModel _moveModel = new MoveModel();

		/// <summary>
		/// The element that holds the mouse during a drag; null while no drag is under way.
		/// </summary>
		private IInputElement _moveElement;

		private Point _lastMousePosition;

		#endregion

		#region Events

		/// <summary>
		/// Single delegate slots the owner assigns; StartMoveImage runs when a drag starts and
		/// StopMoveImage when it ends.
		/// </summary>
		public Action StartMoveImage;

		public Action StopMoveImage;

		#endregion

		#region Public methods

		/// <summary>
		/// Pans and zooms the document's image state; the settings add nothing to moving.
		/// </summary>
		public void LoadControlSettings(IControlSettings controlSettings, IImageDocument document)
		{
			_moveModel.LoadModel(document?.ImageStorage?.ImageState);
		}

		/// <summary>
		/// A drag still under way lets the mouse go and reports its stop to whatever owner is still
		/// attached.
		/// </summary>
		public void ResetControlSettings()
		{
			EndMove();
			_moveModel.UnloadModel();
		}

		/// <summary>
		/// zoomMode is the present zoom mode; a double click turns Fit into Zoom100 and any other
		/// mode into Fit, keeping the clicked pixel under the pointer. A single press starts a drag
		/// only when the image is larger than its area.
		/// </summary>
		public void StartMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
		{
			var element = args.Source as IInputElement;
			if (element == null)
			{
				return;
			}

			var mousePosition = args.GetPosition(element);

			if (args.ClickCount == 2)
			{
				var newZoomMode = zoomMode == ZoomModeEnum.Fit ? ZoomModeEnum.Zoom100 : ZoomModeEnum.Fit;
				_moveModel.ZoomToPointWithZoomModeChange(newZoomMode, mousePosition);
				return;
			}

			if (_moveElement != null || !_moveModel.IsCanMoveImage())
			{
				return;
			}

			_moveElement = element;
			_lastMousePosition = mousePosition;
			element.CaptureMouse();
			StartMoveImage?.Invoke();
		}

		/// <summary>
		/// currentPosition is the image's pan position, from which the pointer's travel is
		/// measured; moves outside a drag are ignored.
		/// </summary>
		public void Move(Point currentPosition, MouseEventArgs args)
		{
			if (_moveElement == null)
			{
				return;
			}

			var mousePosition = args.GetPosition(_moveElement);
			Vector offset = mousePosition - _lastMousePosition;
			_lastMousePosition = mousePosition;

			_moveModel.MoveImage(offset, currentPosition);
		}

		public void StopMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
		{
			EndMove();
		}

		/// <summary>
		/// Only the sign of the wheel's turn counts: forward zooms in, backward out.
		/// </summary>
		public void ZoomToPoint(MouseWheelEventArgs args)
		{
			var element = args.Source as IInputElement;
			if (element == null)
			{
				return;
			}

			_moveModel.ZoomScaleToPointChange(args.Delta, args.GetPosition(element));
		}

		#endregion

		#region Private methods

		private void EndMove()
		{
			if (_moveElement == null)
			{
				return;
			}

			var element = _moveElement;
			_moveElement = null;
			element.ReleaseMouseCapture();
			StopMoveImage?.Invoke();
		}

		#endregion
	}
}
