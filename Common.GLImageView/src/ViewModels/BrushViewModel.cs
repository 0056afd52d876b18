/*
 * Turns the image view's mouse input into a tool's strokes. A press starts a stroke and holds the
 * mouse, moves during the stroke continue it, and the release ends it; moves without a stroke and
 * the pointer entering the image report where the pointer hovers. The brush model hands each point
 * to the tool's callbacks in the coordinate system the tool asked for. Positions are taken
 * relative to the element the mouse events come from, the image area.
 */
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.GLImageView.Models;
using Common.ImageView.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.GLImageView.ViewModels
{
	public class BrushViewModel
	{
		#region Fields

		private readonly BrushModel _brushModel = new BrushModel();

		/// <summary>
		/// The element that holds the mouse during a stroke; null while no stroke is drawn.
		/// </summary>
		private IInputElement _drawElement;

		#endregion

		#region Public methods

		public void LoadControlSettings(IControlSettings controlSettings, IImageState imageState)
		{
			_brushModel.LoadModel(controlSettings, imageState);
		}

		/// <summary>
		/// The callbacks are dropped before a stroke still under way lets the mouse go: the tool is
		/// being left, and its own departure finishes what it drew.
		/// </summary>
		public void ResetControlSettings()
		{
			_brushModel.UnloadModel();
			EndStroke();
		}

		/// <summary>
		/// The zoom mode does not change how a stroke is drawn.
		/// </summary>
		public void StartBrush(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
		{
			var element = args.Source as IInputElement;
			if (element == null || _drawElement != null)
			{
				return;
			}

			_drawElement = element;
			element.CaptureMouse();
			_brushModel.RaiseStartDraw(args.GetPosition(element));
		}

		/// <summary>
		/// currentPosition, the image's pan position, is not needed: points are taken from the
		/// pointer.
		/// </summary>
		public void MoveMouse(Point currentPosition, MouseEventArgs args)
		{
			if (_drawElement != null)
			{
				_brushModel.RaiseDrawing(args.GetPosition(_drawElement));
				return;
			}

			RaiseMoving(args);
		}

		public void StopBrush(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
		{
			EndStroke();
		}

		public void Enter(Point currentPosition, MouseEventArgs args)
		{
			RaiseMoving(args);
		}

		/// <summary>
		/// A stroke holds the mouse, so the pointer leaves the image during one only when the hold
		/// was lost; with the button already up the stroke is finished here, as its release will
		/// not arrive.
		/// </summary>
		public void Leave(Point currentPosition, MouseEventArgs args)
		{
			if (args.LeftButton == MouseButtonState.Released)
			{
				EndStroke();
			}
		}

		#endregion

		#region Private methods

		private void RaiseMoving(MouseEventArgs args)
		{
			var element = args.Source as IInputElement;
			if (element == null)
			{
				return;
			}

			_brushModel.RaiseMoving(args.GetPosition(element));
		}

		private void EndStroke()
		{
			if (_drawElement == null)
			{
				return;
			}

			var element = _drawElement;
			_drawElement = null;
			element.ReleaseMouseCapture();
			_brushModel.RaiseStopDraw();
		}

		#endregion
	}
}
