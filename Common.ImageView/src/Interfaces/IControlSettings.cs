/*
 * What a tool asks of the image view: which control type handles the mouse, the actions run on a
 * single or double click instead of the default, the drawing callbacks with the coordinate system
 * of their points, and whether compare and quick compare may show the original image.
 */
using System;
using System.Windows;
using Common.ImageView.Enums;
using Common.Infrastructure.Enums;

namespace Common.ImageView.Interfaces
{
	public interface IControlSettings
	{
		/// <summary>
		/// One of the image view's control types (PartImage, ImagePicker, DrawingBrush, ...).
		/// </summary>
		NavigationToViewEnum ControlType { get; }

		/// <summary>
		/// Null keeps the default handling of a click.
		/// </summary>
		Action SingleClickAction { get; }

		Action DoubleClickAction { get; }

		/// <summary>
		/// A stroke: StartDraw at the press, Drawing for each move with the button held, StopDraw
		/// at the release. Moving follows the pointer while no stroke is drawn.
		/// </summary>
		Action<Point> StartDraw { get; }

		Action<Point> Drawing { get; }

		Action<Point> Moving { get; }

		Action StopDraw { get; }

		CoordinateSystemEnum CoordinateSystem { get; }

		bool IsCanCompare { get; }

		bool IsCanQuickCompare { get; }
	}
}
