/*
 * Stand-in for the native image engine (MiplWrapper): the image processor and what it is built
 * from. It keeps the layer tree, effects and their parameters, masks, crop, orientation and layer
 * transforms it is told, and renders nothing: every result is the bottom image layer's pixels,
 * unprocessed, at the size asked for, or a blank image of that size when there is no image layer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public abstract class MiplLayer
    {
        internal uint Id;
        internal bool Enabled = true;
        internal bool NeedBlend;
        internal float Opacity = 1f;
        internal float Amount = 1f;
        internal BlendModeEnum BlendMode = BlendModeEnum.BlendNormal;
        internal ImageMappingModes MappingMode = ImageMappingModes.Blend;
        internal bool IgnoreRotation;
        internal List<byte> Mask;
        internal AffineTransformWrapper Transform;
        internal List<MiplLayer> SubLayers = new List<MiplLayer>();
        internal List<MiplEffect> Effects = new List<MiplEffect>();

        internal virtual MiplImage Image => null;

        internal MiplLayer Copy()
        {
            var copy = (MiplLayer)MemberwiseClone();
            copy.Mask = Mask?.ToList();
            copy.Transform = Transform?.Copy();
            copy.SubLayers = SubLayers.Select(l => l.Copy()).ToList();
            copy.Effects = Effects.Select(e => e.Copy()).ToList();
            return copy;
        }
    }

    public class MiplImageLayer : MiplLayer
    {
        private readonly MiplImage _image;

        public MiplImageLayer(MiplImage image, uint id)
        {
            _image = image;
            Id = id;
        }

        internal override MiplImage Image => _image;
    }

    public class MiplAdjustmentLayer : MiplLayer
    {
        public MiplAdjustmentLayer(uint id)
        {
            Id = id;
        }
    }

    /// <summary>
    /// An effect starts from the defaults it was made with; the stand-in knows no effect
    /// catalogue, so those are empty and the parameters are those set since.
    /// </summary>
    public class MiplEffect
    {
        internal readonly string Name;
        internal readonly uint Id;
        internal readonly Dictionary<string, float> Defaults = new Dictionary<string, float>();
        internal Dictionary<string, float> Values;
        internal Dictionary<string, object> OptionalData = new Dictionary<string, object>();

        internal MiplEffect(string name, uint id)
        {
            Name = name;
            Id = id;
            Values = new Dictionary<string, float>(Defaults);
        }

        internal MiplEffect Copy()
        {
            var copy = (MiplEffect)MemberwiseClone();
            copy.Values = new Dictionary<string, float>(Values);
            copy.OptionalData = new Dictionary<string, object>(OptionalData);
            return copy;
        }
    }

    public class MiplEffectFactory
    {
        public MiplEffect makeEffectWithID(string name, uint id, MiplImage image) => new MiplEffect(name, id);
    }

    public class MiplParameter
    {
        public string Name { get; set; }

        public float Value { get; set; }
    }

    /// <summary>
    /// How an image layer is added: after which layer, with which mapping mode.
    /// </summary>
    public class AddLayerParameters
    {
        public uint LayerAfterId { get; set; }

        public ImageMappingModes ImageMappingMode { get; set; }

        public bool DoInvertCrop { get; set; }

        public bool IgnoreRotation { get; set; }
    }

    public class MiplMaskEmptyParameters
    {
    }

    public class TransformImages
    {
        public BitmapSource Foreground { get; set; }

        public BitmapSource Background { get; set; }
    }

    public class AffineTransformWrapper
    {
        public double M11 { get; set; } = 1;

        public double M12 { get; set; }

        public double M21 { get; set; }

        public double M22 { get; set; } = 1;

        public double OffsetX { get; set; }

        public double OffsetY { get; set; }

        public bool DocumentTransform { get; set; }

        public bool AppendCropTransform { get; set; }

        public Size PreferredCanvasSize { get; set; }

        public bool IsOriginalLayer { get; set; }

        internal AffineTransformWrapper Copy() => (AffineTransformWrapper)MemberwiseClone();

        public static explicit operator AffineTransformWrapper(Matrix matrix) => new AffineTransformWrapper
        {
            M11 = matrix.M11, M12 = matrix.M12, M21 = matrix.M21, M22 = matrix.M22, OffsetX = matrix.OffsetX, OffsetY = matrix.OffsetY
        };
    }

    public class CropSettingWrapper
    {
        public float CropAngle { get; set; }

        public Point CropLocation { get; set; }

        public Size CropSize { get; set; }
    }

    public class ImageProcessorSettingsWrapper
    {
        public Rectangle ProcessingROI { get; set; }

        public Size ProcessingSize { get; set; }

        public Rectangle FinalRect { get; set; }

        public bool IsApplyCrop { get; set; }

        public bool IsExportMode { get; set; }

        public bool IsLensCorrectionPreview { get; set; }

        public bool IsPreviewQuality { get; set; }

        public bool IsUseCache { get; set; }
    }

    public class MiplImageProcessor : IDisposable
    {
        private List<MiplLayer> _layers = new List<MiplLayer>();
        private Dictionary<uint, MiplImage> _effectContext = new Dictionary<uint, MiplImage>();
        private ImageOrientationEnum _orientation;
        private CropSettingWrapper _crop;
        private MiplImageData _original;
        private List<byte> _copiedMask;
        private uint _showMaskLayer;
        private bool _showColdPixels;
        private bool _showHotPixels;
        private ImageProcessorSettingsWrapper _lastSettings = new ImageProcessorSettingsWrapper();
        private Action _updateCallback;

        #region Layers

        private List<MiplLayer> Owner(uint id, List<MiplLayer> list)
        {
            if (list.Any(l => l.Id == id))
                return list;
            return list.Select(l => Owner(id, l.SubLayers)).FirstOrDefault(o => o != null);
        }

        private MiplLayer Find(uint id) => Owner(id, _layers)?.First(l => l.Id == id);

        private void With(uint id, Action<MiplLayer> action)
        {
            var layer = Find(id);
            if (layer != null)
                action(layer);
        }

        private MiplEffect FindEffect(uint idLayer, uint idEffect) => Find(idLayer)?.Effects.FirstOrDefault(e => e.Id == idEffect);

        public void AddLayer(MiplLayer layer) => _layers.Add(layer);

        /// <summary>
        /// Inserts above the given layer, at the top when it is unknown.
        /// </summary>
        public void AddLayer(MiplLayer layer, uint insertAfterId)
        {
            var list = Owner(insertAfterId, _layers) ?? _layers;
            var index = list.FindIndex(l => l.Id == insertAfterId);
            list.Insert(index < 0 ? list.Count : index + 1, layer);
        }

        public void AddLayer(MiplLayer layer, AddLayerParameters parameters)
        {
            layer.MappingMode = parameters.ImageMappingMode;
            layer.IgnoreRotation = parameters.IgnoreRotation;
            AddLayer(layer, parameters.LayerAfterId);
        }

        public void AddSubLayer(uint idParentLayer, MiplLayer layer) => With(idParentLayer, p => p.SubLayers.Add(layer));

        public void AddSubLayerFirstPosition(uint idParentLayer, MiplLayer layer) => With(idParentLayer, p => p.SubLayers.Insert(0, layer));

        public void RemoveLayer(uint id) => Owner(id, _layers)?.RemoveAll(l => l.Id == id);

        public void RemoveFilter(uint id) => RemoveLayer(id);

        public void RemoveAllAboveLayer(uint idLayer)
        {
            var list = Owner(idLayer, _layers);
            var index = list?.FindIndex(l => l.Id == idLayer) ?? -1;
            if (index >= 0)
                list.RemoveRange(index + 1, list.Count - index - 1);
        }

        /// <summary>
        /// The layer takes the place of the one it is moved over, within the same parent.
        /// </summary>
        public void MoveLayer(uint idLayer, uint idMovedOver)
        {
            var list = Owner(idLayer, _layers);
            var target = list?.FindIndex(l => l.Id == idMovedOver) ?? -1;
            if (target < 0)
                return;
            var layer = list.First(l => l.Id == idLayer);
            list.Remove(layer);
            list.Insert(Math.Min(target, list.Count), layer);
        }

        public void MoveFilter(uint idFilter, uint idMovedOver) => MoveLayer(idFilter, idMovedOver);

        public int GetLayerPosition(uint idLayer) => Owner(idLayer, _layers)?.FindIndex(l => l.Id == idLayer) ?? -1;

        public uint GetLayerLevel(uint idLayer)
        {
            uint level = 0;
            for (var list = Owner(idLayer, _layers); list != _layers && list != null; level++)
                list = Owner(Parent(list).Id, _layers);
            return level;
        }

        private MiplLayer Parent(List<MiplLayer> subLayers, List<MiplLayer> list = null) =>
            (list ?? _layers).Select(l => l.SubLayers == subLayers ? l : Parent(subLayers, l.SubLayers)).FirstOrDefault(l => l != null);

        public bool IsLayerEnabled(uint idLayer) => Find(idLayer)?.Enabled ?? false;

        public void SetLayerEnabled(uint idLayer, bool enabled) => With(idLayer, l => l.Enabled = enabled);

        public bool IsLayerNeedBlend(uint idLayer) => Find(idLayer)?.NeedBlend ?? false;

        public void SetLayerNeedReblend(uint layerID) => With(layerID, l => l.NeedBlend = true);

        public float GetLayerOpacity(uint idLayer) => Find(idLayer)?.Opacity ?? 1f;

        public void SetLayerOpacity(uint idLayer, float opacity) => With(idLayer, l => l.Opacity = opacity);

        public void SetBlendMode(uint idLayer, BlendModeEnum blendMode) => With(idLayer, l => l.BlendMode = blendMode);

        public void SetEffectAmount(uint idLayer, float amount) => With(idLayer, l => l.Amount = amount);

        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation) =>
            With(layerId, l => { l.MappingMode = imageMappingMode; l.IgnoreRotation = ignoreRotation; });

        public void SetImageOrientation(ImageOrientationEnum imageOrientation) => _orientation = imageOrientation;

        public void SetLayerTransform(uint layerID, AffineTransformWrapper transform) => With(layerID, l => l.Transform = transform);

        /// <summary>
        /// A layer never given a transform has the identity.
        /// </summary>
        public AffineTransformWrapper GetLayerTransform(uint layerID, bool matrixForDoc)
        {
            var layer = Find(layerID);
            return layer == null ? null : layer.Transform ?? new AffineTransformWrapper();
        }

        public void ChangeCanvasSize(Size oldCanvas)
        {
        }

        #endregion

        #region Effects

        public void AddEffect(uint idLayer, MiplEffect effect) => With(idLayer, l => l.Effects.Add(effect));

        public void RemoveEffect(uint idLayer, uint idEffect) => Find(idLayer)?.Effects.RemoveAll(e => e.Id == idEffect);

        public List<MiplParameter> GetEffectParameters(uint idLayer, uint idEffect) =>
            FindEffect(idLayer, idEffect)?.Values.Select(p => new MiplParameter { Name = p.Key, Value = p.Value }).ToList() ?? new List<MiplParameter>();

        public void SetParameterValue(uint idLayer, uint idEffect, string nameParameter, float value)
        {
            var effect = FindEffect(idLayer, idEffect);
            if (effect != null)
                effect.Values[nameParameter] = value;
        }

        public void SetOptionalDataParameter(uint idLayer, uint idEffect, string nameParameter, object optionalData)
        {
            var effect = FindEffect(idLayer, idEffect);
            if (effect != null)
                effect.OptionalData[nameParameter] = optionalData;
        }

        public void SetParametersDefault(uint idLayer) => With(idLayer, l => l.Effects.ForEach(e => e.Values = new Dictionary<string, float>(e.Defaults)));

        public void SetEffectParametersContext(Dictionary<uint, MiplImage> pairs) => _effectContext = new Dictionary<uint, MiplImage>(pairs);

        #endregion

        #region Masks

        private Size CanvasSize => Bottom?.Size ?? new Size(1, 1);

        public List<byte> GetMaskCompressed(uint idLayer) => Find(idLayer)?.Mask;

        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint idLayer) => new MiplMaskEmptyParameters();

        public void SetMask(uint idLayer, List<byte> compressedMask) => With(idLayer, l => l.Mask = compressedMask);

        public void SetMask(uint idLayer, MiplMaskImage mask) => SetMask(idLayer, mask?.CompressMaskData());

        public void CreateMaskWithSize(uint idLayer, float value) =>
            SetMask(idLayer, new MiplMaskImage(CanvasSize.Width, CanvasSize.Height, (byte)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 255)));

        public void CopyMask(uint idLayer) => _copiedMask = GetMaskCompressed(idLayer)?.ToList();

        public void PasteMask(uint idLayer) => SetMask(idLayer, _copiedMask?.ToList());

        public void RemoveMask(uint idLayer) => SetMask(idLayer, (List<byte>)null);

        internal MiplMaskImage GetMaskImage(uint idLayer)
        {
            var data = GetMaskCompressed(idLayer);
            return data == null ? null : MiplMaskImage.Decompress(data);
        }

        /// <summary>
        /// The mask values under the rectangle; where there is no mask the value is 1.
        /// </summary>
        public float[][] GetWorkingMask(uint idLayer, Rectangle finalRect)
        {
            var mask = GetMaskImage(idLayer);
            return Enumerable.Range(finalRect.Top, Math.Max(finalRect.Height, 0))
                .Select(y => Enumerable.Range(finalRect.Left, Math.Max(finalRect.Width, 0)).Select(x => mask?[x, y] ?? 1f).ToArray())
                .ToArray();
        }

        public MiplGLImageMask GetWorkingGLMask(uint idLayer, Rectangle finalRect) => new MiplGLImageMask(GetWorkingMask(idLayer, finalRect));

        public BitmapSource GetMaskThumbnailData(uint idLayer)
        {
            var mask = GetMaskImage(idLayer);
            if (mask == null)
                return null;
            var source = BitmapSource.Create(mask.Width, mask.Height, 96, 96, PixelFormats.Gray8, null, mask.Values, mask.Width);
            source.Freeze();
            return source;
        }

        public Size GetMaskThumbnailSize(uint idLayer)
        {
            var mask = GetMaskImage(idLayer);
            return mask == null ? Size.Empty : new Size(mask.Width, mask.Height);
        }

        public Rectangle GetMaskUpdateRect(uint idLayer) => Rectangle.Empty;

        public Rectangle GeVisualUpdateRect(Rectangle rect, Size size) => rect;

        public Rectangle GetUpdatedRect(uint idLayer, Rectangle imageRect, Rectangle finalRect, Size imageSize) => Rectangle.Empty;

        public MiplMaskImage GetLuminosityMask() => new MiplMaskImage(CanvasSize.Width, CanvasSize.Height, 255);

        public void SetShowMaskLayer(uint idLayer) => _showMaskLayer = idLayer;

        #endregion

        #region Crop and processing

        public void SetCropDescription(float cropAngle, Point cropLocation, Size cropSize) =>
            _crop = new CropSettingWrapper { CropAngle = cropAngle, CropLocation = cropLocation, CropSize = cropSize };

        public void SetCropDescription(CropSettingWrapper cropSetting) =>
            _crop = cropSetting == null ? null : new CropSettingWrapper { CropAngle = cropSetting.CropAngle, CropLocation = cropSetting.CropLocation, CropSize = cropSetting.CropSize };

        /// <summary>
        /// Without a crop description the whole canvas.
        /// </summary>
        public CropSettingWrapper GetCropDescription() => _crop ?? new CropSettingWrapper { CropSize = Bottom?.Size ?? Size.Empty };

        public void setShowColdPixels(bool show) => _showColdPixels = show;

        public void setShowHotPixels(bool show) => _showHotPixels = show;

        public void SetUpdateCallback(Action action) => _updateCallback = action;

        public void StartProcessing(ImageProcessorSettingsWrapper settings)
        {
            _lastSettings = settings;
            _layers.ForEach(l => l.NeedBlend = false);
        }

        public void AbortProcessing()
        {
        }

        public void fullClear()
        {
        }

        #endregion

        #region Results

        private Pixels Bottom => _layers.Select(l => l.Image?.Pixels).FirstOrDefault(p => p != null);

        private Pixels Result(Rectangle region, Size size) => Bottom?.Scale(region, size) ?? new Pixels(size.Width, size.Height);

        private Pixels LastResult(Size size) => Result(_lastSettings.ProcessingROI, size.IsEmpty ? _lastSettings.ProcessingSize : size);

        private Pixels Original(Rectangle region, Size size) => _original?.Pixels.Scale(region, size) ?? Result(region, size);

        public void SetImageAsOriginal(MiplImageData imageData) => _original = imageData;

        public BitmapSource GetLastResult(Size imageSize) => LastResult(imageSize).ToBitmapSource();

        public MiplGLImage GetLastGLResult(Size imageSize) => new MiplGLImage(LastResult(imageSize));

        public MiplImage GetMiplImageLastResult() => new MiplImage(LastResult(Size.Empty));

        public MiplImageData GetLastResultMiplImageData() => new MiplImageData(LastResult(Size.Empty));

        public BitmapSource GetOriginalImage(Rectangle imageRect, Size imageSize) => Original(imageRect, imageSize).ToBitmapSource();

        public MiplGLImage GetOriginalGL(Rectangle imageRect, Size imageSize) => new MiplGLImage(Original(imageRect, imageSize));

        public MiplImageData GetOriginalMiplImageData() => new MiplImageData(Original(_lastSettings.ProcessingROI, _lastSettings.ProcessingSize));

        public MiplImage GetExportImage(ImageProcessorSettingsWrapper settings) => new MiplImage(Result(settings.ProcessingROI, settings.ProcessingSize));

        public TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings) => new TransformImages
        {
            Foreground = (Find(layerID)?.Image?.Pixels?.Scale(foregroundSettings.ProcessingROI, foregroundSettings.ProcessingSize)
                          ?? Result(foregroundSettings.ProcessingROI, foregroundSettings.ProcessingSize)).ToBitmapSource(),
            Background = Result(backgroundSettings.ProcessingROI, backgroundSettings.ProcessingSize).ToBitmapSource()
        };

        public MiplImage PrepareErase() => new MiplImage(Result(Rectangle.Empty, Size.Empty));

        public MiplImage Erase(uint operateOnLayerID, ImageInpaintProgressDelegate progress) => new MiplImage(Result(Rectangle.Empty, Size.Empty));

        public MiplImage PrepareCloneAndStamp() => new MiplImage(Result(Rectangle.Empty, Size.Empty));

        public MiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop) => new MiplImage(Result(imageProcessingRect, imageResultSize));

        internal MiplImage FullResult() => new MiplImage(Result(Rectangle.Empty, Size.Empty));

        internal MiplGLImage GLResult(Rectangle region, Size size) => new MiplGLImage(Result(region, size));

        #endregion

        public MiplBrushController CreateMiplBrushController(uint idLayer) => new MiplBrushController(this, idLayer);

        public MiplCloneAndStampController CreateMiplCloneAndStampController(uint idLayer) => new MiplCloneAndStampController(this, idLayer);

        /// <summary>
        /// A copy shares the images (which never change) and nothing else.
        /// </summary>
        public MiplImageProcessor GetCopyProcessor()
        {
            var copy = (MiplImageProcessor)MemberwiseClone();
            copy._layers = _layers.Select(l => l.Copy()).ToList();
            copy._effectContext = new Dictionary<uint, MiplImage>(_effectContext);
            copy.SetCropDescription(_crop);
            copy._copiedMask = _copiedMask?.ToList();
            copy._updateCallback = null;
            return copy;
        }

        public MiplImageProcessor GetCopyProcessorForPreview(List<string> noRenderEffectsNames) => GetCopyProcessor();

        public void Dispose()
        {
            _layers.Clear();
            _updateCallback = null;
        }
    }
}
