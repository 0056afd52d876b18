/*
 * Read-only view of one layer. It extends ILayout with a thumbnail and pixel size, its filters
 * group, workspace and preset change flags, RAW and base-layer flags, and a mask bitmap. It also
 * exposes the processed MiplImage, a cache file name, develop parameters, an image mapping mode
 * and a WPF transform Matrix. LayerPresetAmounts is the only settable member.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Collections.Generic;
using MiplWrapper;
using System.Drawing;
using Common.Core.DTO;
using Common.Infrastructure.Enums;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Because it inherits ICloneable, Clone returns object, and callers must cast the result back
	/// to ILayer.
	/// </summary>
	public interface ILayer : ILayout, ICloneable, IDisposable
	{
		int DisplayNumber { get; }

		LayerTypeEnum LayerType { get; }

		/// <summary>
		/// Size here is System.Drawing.Size, so thumbnail and image sizes are integer pixels.
		/// </summary>
		BitmapSource GetThumbnail(Size size);

		Size GetImageSize();

		bool IsPresetChanged { get; }

		FiltersGroupDTO FiltersGroup { get; }

		string WorkspaceIdentifier { get; }

		bool IsWorkspaceChanged { get; }

		/// <summary>
		/// Содержит ли слой изображение в RAW формате
		/// </summary>
		bool IsRaw { get; }

		/// <summary>
		/// Содержит ли слой исходное изображение документа
		/// </summary>
		bool IsBaseLayer { get; }

		double FiltersAmount { get; }

		BitmapSource ImageMask { get; }

		/// <summary>
		/// Обработанное изображение
		/// </summary>
		MiplImage ImageSource { get; }

		string CacheNameImageFile { get; }

		/// <summary>
		/// PresetCreated takes an IFiltersGroupDTO, the same type that
		/// ILayersManager.CloneFiltersGroupForNewPreset returns and UpdateFilterGroup accepts.
		/// </summary>
		void PresetCreated(IFiltersGroupDTO preset);

		bool IsOriginalTextureModyfied { get; }
		
		ImageMappingModes ImageMappingMode { get; }

		DevelopParameters DevelopParameters { get; }

		/// <summary>
		/// Содержит матрицу трансфотмаций для коррекции
		/// </summary>
		Matrix TransformMatrix { get; }

		/// <summary>
		/// Хранение значения пресетов слоя
		/// после активного применения пресета (ApplyForZoomOnly), слою присваиваются значения из пресета
		/// и после отмены применения пресета (CancelApplyPresetForImagesZoom) слою присваиваются значения из кэша
		/// </summary>
		Dictionary<string, double> LayerPresetAmounts { get; set; }

		/// <summary>
		/// Hides IDisposable.Dispose with an identical signature; one public Dispose method
		/// implements both.
		/// </summary>
		new void Dispose();
	}
}
