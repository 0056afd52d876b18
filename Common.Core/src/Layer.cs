/*
 * One layer of a document: an image layer (the document's base image or an added image) or an
 * adjustment layer numbered for display; a layout like its filters. It holds its filters group,
 * image and its cache file name, develop toggles, image mapping mode and transform matrix, the
 * workspace and preset it follows, and a preview for the layers panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using MiplWrapper;
using Size = System.Drawing.Size;

namespace Common.Core
{
	public class Layer : Layout, ILayer
	{
		private BitmapSource _preview;

		private Layer(uint id, LayerTypeEnum layerType)
			: base(id)
		{
			LayerType = layerType;
			FiltersGroup = new FiltersGroupDTO { LayerID = id, Uuid = string.Empty };
		}

		/// <summary>
		/// An image layer holding the given image, such as the document's base image.
		/// </summary>
		public Layer(uint id, string name, string cacheNameImageFile, MiplImage image, bool isHidden, bool isBaseLayer)
			: this(id, LayerTypeEnum.Image)
		{
			Name = name;
			CacheNameImageFile = cacheNameImageFile;
			ImageSource = image;
			IsHidden = isHidden;
			IsBaseLayer = isBaseLayer;
			IsRaw = image?.GetIsRaw() ?? false;
		}

		/// <summary>
		/// An adjustment layer named by its display number.
		/// </summary>
		public Layer(uint id, int displayNumber)
			: this(id, LayerTypeEnum.Adjustment)
		{
			DisplayNumber = displayNumber;
			Name = string.Format(TranslatorExtension.Translate("Layer {0}"), displayNumber);
		}

		/// <summary>
		/// An image layer added to the document; the parameters must carry its ID.
		/// </summary>
		public Layer(AddImageLayerParameters parameters)
			: this(parameters.Id.Value, parameters.LayerName, parameters.FileName, parameters.MiplImage, false, false)
		{
			ImageMappingMode = parameters.ImageMappingMode;
		}

		public int DisplayNumber { get; }
		public LayerTypeEnum LayerType { get; }
		public string Name { get; set; }
		public bool IsHidden { get; }
		public bool IsBaseLayer { get; }
		public bool IsRaw { get; private set; }
		public FiltersGroupDTO FiltersGroup { get; set; }
		public double FiltersAmount { get; set; } = 1;
		public bool IsPresetChanged { get; set; }
		public string WorkspaceIdentifier { get; private set; }
		public bool IsWorkspaceChanged { get; set; }
		public MiplImage ImageSource { get; private set; }
		public string CacheNameImageFile { get; set; }
		public bool IsOriginalTextureModyfied { get; private set; }
		public ImageMappingModes ImageMappingMode { get; set; }
		public DevelopParameters DevelopParameters { get; private set; } = new DevelopParameters();
		public Matrix TransformMatrix { get; set; } = Matrix.Identity;
		public Dictionary<string, double> LayerPresetAmounts { get; set; } = new Dictionary<string, double>();

		public BitmapSource GetThumbnail(Size size)
		{
			if (_preview == null)
			{
				_preview = ImageSource?.GetImageData()?.ToBitmapSource();
			}
			if (_preview == null || size.Width <= 0 || size.Height <= 0)
			{
				return _preview;
			}

			// The preview keeps its proportions and fits into the asked size.
			double scale = Math.Min(size.Width / (double)_preview.PixelWidth, size.Height / (double)_preview.PixelHeight);
			var thumbnail = new TransformedBitmap(_preview, new ScaleTransform(scale, scale));
			thumbnail.Freeze();
			return thumbnail;
		}

		public Size GetImageSize()
		{
			return ImageSource?.GetSize() ?? Size.Empty;
		}

		/// <summary>
		/// The preview follows the image when the document is flipped or rotated.
		/// </summary>
		public void FlipRotateImagePreview(FlipRotateInfoDiff diff)
		{
			_preview = FlipRotateHelper.ApplyFlipRotateTransform(_preview, diff);
		}

		public void SetImageSourceForInitialLayer(MiplImage image, string cacheNameImageFile)
		{
			ImageSource = image;
			CacheNameImageFile = cacheNameImageFile;
			IsRaw = image?.GetIsRaw() ?? false;
			_preview = null;
		}

		/// <summary>
		/// The layer's pixels were changed (erase, clone and stamp), so history keeps them apart
		/// from the original image file.
		/// </summary>
		public void SetLayerOriginalTextureModyfied()
		{
			IsOriginalTextureModyfied = true;
			_preview = null;
		}

		public void PresetCreated(IFiltersGroupDTO preset)
		{
			FiltersGroup.Uuid = preset.Uuid;
			FiltersGroup.Name = preset.Name;
			IsPresetChanged = false;
		}

		public void SetWorkspaceId(string workspaceIdentifier)
		{
			WorkspaceIdentifier = workspaceIdentifier;
		}

		public void SetHistoryId(Guid historyId)
		{
			HistoryId = historyId;
		}

		/// <summary>
		/// The clone has its own filters group, mask, develop toggles and preset amounts; the image
		/// is shared.
		/// </summary>
		public object Clone()
		{
			var clone = (Layer)MemberwiseClone();
			clone.FiltersGroup = (FiltersGroupDTO)FiltersGroup.Clone();
			clone.Mask = Mask == null ? null : new List<byte>(Mask);
			clone.DevelopParameters = new DevelopParameters
			{
				FixLensDistortion = DevelopParameters.FixLensDistortion,
				RemoveChromaticAberration = DevelopParameters.RemoveChromaticAberration,
				Defringe = DevelopParameters.Defringe
			};
			clone.LayerPresetAmounts = new Dictionary<string, double>(LayerPresetAmounts);
			return clone;
		}

		public void Dispose()
		{
			_preview = null;
		}
	}
}
