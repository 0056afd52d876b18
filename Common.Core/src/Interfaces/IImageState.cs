/*
 * View state for a document's image: zoom scale and mode, fit-to-screen scale, pan position,
 * compare visibility and the size of the hosting grid. Each of these has its own change event.
 * Unqualified Point and Size are aliased to the WPF types, so mouse positions and view sizes are
 * doubles, while pixel sizes and pixel points use the System.Drawing types explicitly. The methods
 * convert between these two coordinate spaces, change zoom by step, by value, around a point or by
 * mode, and move the image. InitImageState, LoadMode and UpdateImageState set up the state from
 * the full image size and the parent grid.
 */
using System;
using System.Drawing;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using Size = System.Windows.Size;
using Point = System.Windows.Point;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Состояние изходного изображения документа
	/// </summary>
	public interface IImageState
	{ 
		#region Properties

		ImageStateInfo ImageStateInfo { get; }

		/// <summary>
		/// ImageLoadState is the only settable property, so it is written by callers rather than
		/// derived inside the state.
		/// </summary>
		ImageLoadState ImageLoadState { get; set; }

		#endregion


		#region Events
		
		/// <summary>
		/// Because of the alias at the top of the file, this is a WPF Point made of doubles, not a
		/// System.Drawing pixel point.
		/// </summary>
		event Action<Point> PositionChanged;

		event Action<double> ScaleChanged;

		event Action<double> FitToScreenScaleChanged;

		event Action<ZoomModeEnum> ZoomModeChanged;

		event Action<bool> IsCompareVisibleChanged;

		event Action<Size> ImagesGridSizeChanged;
		
		event Action<ImageStateInfo> ImageStateInfoChanged;

		/// <summary>
		/// ImageUpdating and ImageUpdated carry no payload, so subscribers must read the values
		/// they need back from the state.
		/// </summary>
		event Action ImageUpdating;

		event Action ImageUpdated;

		#endregion


		#region Methods

		/// <summary>
		/// Задать новые размеры изображения
		/// </summary>
		/// <param name="fullImageSize">Полный размер изображения</param>
		void InitImageState(System.Drawing.Size fullImageSize); 

		/// <summary>
		/// Takes a WPF Size for the parent grid, the same kind of value that ParentGridSizeChanged
		/// receives and ImagesGridSizeChanged reports.
		/// </summary>
		void LoadMode(Size parentGridSize, bool isUseDpiScale);

		/// <summary>
		/// Unlike InitImageState, this also receives a FlipRotateInfo, so orientation travels
		/// together with the full pixel size.
		/// </summary>
		void UpdateImageState(System.Drawing.Size fullImageSize, FlipRotateInfo flipRotateInfo);

		/// <summary>
		/// Изменить масштаб шагом
		/// </summary>
		/// <param name="isIncrease">Увеличить</param>
		void ZoomScaleStepChange(bool isIncrease);

		/// <summary>
		/// Изменить масштаб
		/// </summary>
		/// <param name="scale">Новый масштаб</param>
		void ZoomScaleChange(double scale);

		/// <summary>
		/// Изменить масштаб относительно указанной точки 
		/// </summary>
		/// <param name="scaleDelta">Масштаб интереса</param>
		/// <param name="newPosition">Новая позиция</param>
		void ZoomScaleToPointChange(int scaleDelta, Point newPosition);

		/// <summary>
		/// Изменить масштаб относительно указанной точки,
		/// учитывая режим зума
		/// </summary>
		/// <param name="zoomMode">Новый режим зума</param>
		/// <param name="newPosition">Новая позиция</param>
		void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newPosition);

		/// <summary>
		/// Приблизить изображение к точке.
		/// При этом размер изображения не меняется, а позиция меняется в соответствии
		/// с заданной точкой. То есть изображение сдвигается так, чтобы указанная точка
		/// стала в его центр.
		/// </summary>
		/// <param name="newZoomPosition">Точка, в которую требуется приблизить</param>
		void ZoomImageToPoint(Point newZoomPosition);

		/// <summary>
		/// Переместить размер изображения
		/// </summary>
		/// <param name="offset">Смещение изображения</param>
		/// <param name="currentPosition">Текущая позиция мыши</param>
		void MoveImage(Vector offset, Point currentPosition);

		/// <summary>
		/// Изменить размер окна просмотра
		/// </summary>
		/// <param name="size">Размер окна просмотра</param>
		void ParentGridSizeChanged(Size size);

		/// <summary>
		/// dpi is a single double, so horizontal and vertical scaling are not told apart here.
		/// </summary>
		void DpiChanged(double dpi);

		void ZoomModeChange(ZoomModeEnum zoomMode);

		bool IsCanMoveImage();

		void SetIsCompareVisible(bool isVisible);
		
		/// <summary>
		/// Returns a System.Drawing.Rectangle, which holds integer bounds in image pixels rather
		/// than WPF doubles.
		/// </summary>
		Rectangle GetVisibleImageRect();

		/// <summary>
		/// Получить позицию в изображении по координатам мыши
		/// </summary>
		/// <param name="mousePosition">Позиция мыши</param>
		/// <returns>Позиция в изображении</returns>
		System.Drawing.Point GetImagePointInPixel(Point mousePosition);

		/// <summary>
		/// Получить позицию мыши из позиции в изображении
		/// </summary>
		/// <param name="imagePoint">Позиция в изображении</param>
		/// <returns>Позиция мыши</returns>
		Point GetPixelPointFromImagePoint(Point imagePoint);

		/// <summary>
		/// Получить позицию в изображении по координатам мыши
		/// </summary>
		/// <param name="mousePosition">Позиция мыши</param>
		/// <returns>Позиция в изображении</returns>
		Point GetImagePoint(Point mousePosition);

		/// <summary>
		/// Получить размер полного изображения
		/// </summary>
		/// <returns>Размер полного изображения</returns>
		System.Drawing.Size GetImageSize();

		/// <summary>
		/// Получить размер чатси изображения
		/// </summary>
		/// <returns>Размер части изображения</returns>
		System.Windows.Size GetPartImageSize(); 
		
		/// <summary>
		/// Returns a plain double scale, the same type that ScaleChanged and
		/// FitToScreenScaleChanged carry.
		/// </summary>
		double GetFitToScreenScale();

		/// <summary>
		/// GetLowImageSize, both GetZoomImageSize overloads and GetFitToScreenImageSize map one
		/// integer pixel size to another.
		/// </summary>
		System.Drawing.Size GetLowImageSize(System.Drawing.Size imageSize);

		System.Drawing.Size GetZoomImageSize(System.Drawing.Size imageSize);

		/// <summary>
		/// This parameterless overload takes no input size, so it works only from values the state
		/// already holds.
		/// </summary>
		System.Drawing.Size GetZoomImageSize();

		System.Drawing.Size GetFitToScreenImageSize(System.Drawing.Size imageSize);

		/// <summary>
		/// Получить режим зума со значением по умолчанию
		/// </summary>
		/// <returns>Режим зума</returns>
		ZoomModeEnum GetDefaultZoomMode();

		#endregion
	}
}
