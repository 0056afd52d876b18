/*
 * The settings a tool gives the image view, filled in by the tool that makes them.
 */
using System;
using System.Windows;
using Common.ImageView.Enums;
using Common.ImageView.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.ImageView.Models
{
	public class ControlSettings : IControlSettings
	{
		public NavigationToViewEnum ControlType { get; set; }

		public Action SingleClickAction { get; set; }

		public Action DoubleClickAction { get; set; }

		public Action<Point> StartDraw { get; set; }

		public Action<Point> Drawing { get; set; }

		public Action<Point> Moving { get; set; }

		public Action StopDraw { get; set; }

		public CoordinateSystemEnum CoordinateSystem { get; set; }

		public bool IsCanCompare { get; set; }

		public bool IsCanQuickCompare { get; set; }
	}
}
