/*
 * Wraps one native MiplImageProcessor and forwards layer, mask, effect, crop, transform, rendering
 * and export requests to it, mostly one-to-one and with the same arguments. Callers first populate
 * the processor with image, adjustment and filter layers and attach effects by layer id. They then
 * adjust parameters, masks, opacity, blend mode and transforms, call StartProcessing, and read the
 * result back as a WPF BitmapSource, a GL image or raw image data. Every id passed in is a layer
 * or effect id that the native side already knows. The held processor can be swapped at runtime,
 * and Dispose detaches its callback, aborts work and releases it.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;

using MiplWrapper;

using System.Collections.Generic;

namespace Common.Core.MiplModels
{
	public class ProcessorWrapper : IDisposable
	{
		/// <summary>
		/// The only state shared by every method. It can be replaced through SetMiplProcessor or
		/// SetMiplImageProcessor, and it is null once Dispose has run.
		/// </summary>
		MiplImageProcessor _processor;
		/// <summary>
		/// Set only at the end of Dispose. It makes a second Dispose a no-op, and it lets the
		/// setter and copy methods throw ObjectDisposedException.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// Creates and owns a fresh native processor, which Dispose will later release.
		/// </summary>
		public ProcessorWrapper()
		{
			_processor = new MiplImageProcessor();
		}

		/// <summary>
		/// Adopts an existing processor. Dispose releases whatever processor is held at that time,
		/// including one passed in here.
		/// </summary>
		public ProcessorWrapper(MiplImageProcessor processor)
		{
			_processor = processor;
		}

		/// <summary>
		/// Throws once disposed and accepts null. The processor it replaces is not disposed here.
		/// </summary>
		public void SetMiplProcessor(MiplImageProcessor processor)
		{
			if (_disposed) throw new ObjectDisposedException(GetType().Name);
			_processor = processor;
		}

		public void AddImageLayer(MiplImage image, uint id)
		{
			var layer = new MiplImageLayer(image, id);
			_processor.AddLayer(layer);
		}

		public void SetImageAsOriginal(MiplImageData imageData)
		{
			_processor.SetImageAsOriginal(imageData);
		}

		public void AddImageLayer(MiplImage image, uint id, Size fullImageSize)
		{
			var layer = new MiplImageLayer(image, id);
			_processor.AddLayer(layer);
		}

		/// <summary>
		/// Refuses to copy after disposal. Otherwise it returns the copy produced by the native
		/// processor.
		/// </summary>
		public MiplImageProcessor GetCopyImageProcessor()
		{
			if (_disposed) throw new ObjectDisposedException(GetType().Name);
			return _processor.GetCopyProcessor();
		}

		/// <summary>
		/// The effect names in the list are passed unchanged to the native copy routine for the
		/// preview processor.
		/// </summary>
		public MiplImageProcessor GetCopyProcessorForPreview(List<string> noRenderEffectsNames)
		{
			if (_disposed) throw new ObjectDisposedException(GetType().Name);
			return _processor.GetCopyProcessorForPreview(noRenderEffectsNames);
		}

		/// <summary>
		/// Unlike SetMiplProcessor, this setter rejects null but does not check whether the wrapper
		/// has been disposed.
		/// </summary>
		public void SetMiplImageProcessor(MiplImageProcessor processor)
		{
			_processor = processor ?? throw new ArgumentNullException("processor");
		}

		public void AddAdjustmentLayer(uint idLayer)
		{
			var layer = new MiplAdjustmentLayer(idLayer);
			_processor.AddLayer(layer);
		}

		/// <summary>
		/// Inserts the new adjustment layer relative to the existing layer insertAfterId instead of
		/// at the default position.
		/// </summary>
		public void AddAdjustmentLayer(uint idLayer, uint insertAfterId)
		{
			var layer = new MiplAdjustmentLayer(idLayer);
			_processor.AddLayer(layer, insertAfterId);
		}

		public void AddImageLayer(MiplImage image, uint idLayer, AddLayerParameters parameters)
		{
			var layer = new MiplImageLayer(image, idLayer);
			_processor.AddLayer(layer, parameters);
		}

		/// <summary>
		/// A filter layer is built as a MiplAdjustmentLayer and attached as a sub-layer of
		/// idParentLayer. AddFilterLayerFirstChild places it at the first position instead.
		/// </summary>
		public void AddFilterLayer(uint idParentLayer, uint idLayer)
		{
			var layer = new MiplAdjustmentLayer( idLayer);
			_processor.AddSubLayer(idParentLayer, layer);
		}

		public void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer)
		{
			var layer = new MiplAdjustmentLayer(idLayer);
			_processor.AddSubLayerFirstPosition(idParentLayer, layer);
		}

		/// <summary>
		/// The factory builds the effect from its name, the caller-chosen effect id and the image,
		/// and the effect is then attached to layer idLayer.
		/// </summary>
		public void AddEffect(MiplImage image, uint idLayer, uint idEffect, string nameEffect)
		{
			var effect = new MiplEffectFactory().makeEffectWithID(nameEffect, idEffect, image);
			_processor.AddEffect(idLayer, effect);
		}

        /// <summary>
        /// Returns the mask in compressed byte form, the same form SetMask(uint, List&lt;byte&gt;)
        /// accepts. Saving and restoring a mask can therefore round-trip through these bytes.
        /// </summary>
        public List<byte> GetMask(uint idLayer)
		{
			return _processor.GetMaskCompressed(idLayer);
		}

        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint idLayer)
        {
            return _processor.GetMaskEmptyParameters(idLayer);
        }

        public void SetMask(uint idLayer, List<byte> compressedMask)
		{
			_processor.SetMask(idLayer, compressedMask);
		}

		public void CopyMask(uint idLayer)
		{
			_processor.CopyMask(idLayer);
		}

		public void RemoveMask(uint idLayer)
		{
			_processor.RemoveMask(idLayer);
		}

		public void CreateMaskWithSize(uint idLayer, float value)
		{
			_processor.CreateMaskWithSize(idLayer, value);
		}

		public void PasteMask(uint idLayer)
		{
			_processor.PasteMask(idLayer);
		}

		public bool IsLayerEnabled(uint idLayer)
		{
			return _processor.IsLayerEnabled(idLayer);
		}

		public bool IsLayerNeedBlend(uint idLayer)
		{
			return _processor.IsLayerNeedBlend(idLayer);
		}

		public void SetLayerEnabled(uint idLayer, bool enabled)
		{
			_processor.SetLayerEnabled(idLayer, enabled);
		}

		public uint GetLayerLevel(uint idLayer)
		{
			return _processor.GetLayerLevel(idLayer);
		}

		public float GetLayerOpacity(uint idLayer)
		{
			return _processor.GetLayerOpacity(idLayer);
		}

		public void SetBlendMode(uint idLayer, BlendModeEnum blendMode)
		{
			_processor.SetBlendMode(idLayer, blendMode);
		}

		public void SetImageOrientation(ImageOrientationEnum imageOrientationEnum)
		{
			_processor.SetImageOrientation(imageOrientationEnum);
		}

		public TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings)
		{
			return _processor.PrepareTransform(layerID, foregroundSettings, backgroundSettings);
		}

		public void SetTransformMatrix(uint layerID, AffineTransformWrapper transform)
		{
			_processor.SetLayerTransform(layerID, transform);
		}

		/// <summary>
		/// Converts the native affine settings into a WPF Matrix in M11, M12, M21, M22, OffsetX,
		/// OffsetY order. When the native call returns null, the method returns null.
		/// </summary>
		public System.Windows.Media.Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc)
		{
			var settings = _processor.GetLayerTransform(layerID, matrixForDoc);
			return settings == null ? default(System.Windows.Media.Matrix?) : new System.Windows.Media.Matrix(settings.M11, settings.M12, settings.M21, settings.M22, settings.OffsetX, settings.OffsetY);
		}

		public void SetShowMaskLayer(uint idLayer)
		{
			_processor.SetShowMaskLayer(idLayer);
		}

		public void SetLayerOpacity(uint idLayer, float opacity)
		{
			_processor.SetLayerOpacity(idLayer, opacity);
		}

		/// <summary>
		/// Forwards to the native SetEffectAmount, so one amount value applies to the effects of
		/// the given layer.
		/// </summary>
		public void SetFiltersAmount(uint idLayer, float amount)
		{
			_processor.SetEffectAmount(idLayer, amount);
		}

		public void SetCropDescription(float cropAngle, Point cropLocation, Size cropSize)
		{
			_processor.SetCropDescription(cropAngle, cropLocation, cropSize);
		}

		public void SetCropDescription(CropSettingWrapper cropSetting)
		{
			_processor.SetCropDescription(cropSetting);
		}

		public MiplImage GetLastResultMiplImage()
		{
			return _processor.GetMiplImageLastResult();
		}

		public void ResetParametersValues(uint idLayer)
		{
			_processor.SetParametersDefault(idLayer);
		}

		public void MoveFilter(uint idFilter, uint idMovedOver)
		{
			_processor.MoveFilter(idFilter, idMovedOver);
		}

		public void MoveLayer(uint idLayer, uint idMovedOver)
		{
			_processor.MoveLayer(idLayer, idMovedOver);
		}

		public int GetLayerPosition(uint idLayer)
		{
			return _processor.GetLayerPosition(idLayer);
		}

		/// <summary>
		/// The profiler scope surrounds only the native call and is disposed right after it. Any
		/// exception from processing is passed on to the caller.
		/// </summary>
		public void StartProcessing(ImageProcessorSettingsWrapper imageProcessorSettingsWrapper)
		{
                using (MiplScopeProfiler scopeProfiling = new MiplScopeProfiler("CS_StartProcessing"))
                    _processor.StartProcessing(imageProcessorSettingsWrapper);
		}

		public void RemoveLayer(uint id)
		{
			_processor.RemoveLayer(id);
		}

		public void RemoveFilter(uint id)
		{
			_processor.RemoveFilter(id);
		}

		/// <summary>
		/// Exceptions from the native removal are passed on to the caller, as in StartProcessing.
		/// </summary>
		public void RemoveAllAboveLayer(uint idLayer)
		{
			_processor.RemoveAllAboveLayer(idLayer);
		}

		public void RemoveEffect(uint layoutID, uint effectID)
		{
			_processor.RemoveEffect(layoutID, effectID);
		}

		public List<MiplParameter> GetEffectParameters(uint idLayer, uint idEffect)
		{
			return _processor.GetEffectParameters(idLayer, idEffect);
		}

		public void SetParameterValue(uint idLayer, uint idEffect, string nameParameter, float value)
		{
			_processor.SetParameterValue(idLayer, idEffect, nameParameter, value);
		}

		public void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData)
		{
			_processor.SetOptionalDataParameter(idLayer, idEffect, nameParameter, optionalData);
		}

		public void SetEffectContext(Dictionary<uint, MiplImage> pairs)
		{
			_processor.SetEffectParametersContext(pairs);
		}

		/// <summary>
		/// Returns the region the native side reports as changed in the layer's mask.
		/// </summary>
		public Rectangle GetUpdateRect(uint id)
		{
			return _processor.GetMaskUpdateRect(id);
		}

		/// <summary>
		/// An empty rectangle size is returned unchanged without calling the native processor. Only
		/// non-empty rectangles are mapped to a visual update rectangle for the given size.
		/// </summary>
		public Rectangle GetVisualUpdateRect(Rectangle rect, Size size)
		{
			if (rect.Size.IsEmpty)
				return rect;
			return _processor.GeVisualUpdateRect(rect, size);
		}

		/// <summary>
		/// Each controller wraps a native brush controller created for the layer and keeps the
		/// layer id. The overload below also passes initial brush settings.
		/// </summary>
		public BrushControllerWrapper CreateBrushController(uint idLayer)
		{
			return new BrushControllerWrapper(_processor.CreateMiplBrushController(idLayer), idLayer);
		}

		public BrushControllerWrapper CreateBrushController(uint idLayer, BrushSettingWrapper settings)
		{
			return new BrushControllerWrapper(_processor.CreateMiplBrushController(idLayer), settings, idLayer);
		}

		public CloneAndStampControllerWrapper CreateCloneAndStampController(uint idLayer)
		{
			return new CloneAndStampControllerWrapper(_processor.CreateMiplCloneAndStampController(idLayer), idLayer);
		}

		public System.Windows.Media.Imaging.BitmapSource GetResultImage(Size imageSize)
		{
			return _processor.GetLastResult(imageSize);
		}

		public System.Windows.Media.Imaging.BitmapSource GetOriginalImage(Rectangle imageRect, Size imageSize)
		{
			return _processor.GetOriginalImage(imageRect, imageSize);
		}

		public MiplGLImageMask GetGLMask(uint idLayer, Rectangle finalRect)
		{
			return _processor.GetWorkingGLMask(idLayer, finalRect);
		}

		public float[][] GetMask(uint idLayer, Rectangle finalRect)
		{
			return _processor.GetWorkingMask(idLayer, finalRect);
		}

		public System.Windows.Media.Imaging.BitmapSource GetMaskThumbnailData(uint idLayer)
		{
			return _processor.GetMaskThumbnailData(idLayer);
		}

		public Size GetMaskThumbnailSize(uint idLayer)
		{
			return _processor.GetMaskThumbnailSize(idLayer);
		}

		public void SetShowColdPixels(bool show)
		{
			_processor.setShowColdPixels(show);
		}

		public void SetShowHotPixels(bool show)
		{
			_processor.setShowHotPixels(show);
		}

		public MiplImage PrepareErase()
		{
			return _processor.PrepareErase();
		}

		/// <summary>
		/// The progress delegate is optional and defaults to null. It is handed to the native
		/// inpainting call as is.
		/// </summary>
		public MiplImage Erase(uint operateOnLayerID, ImageInpaintProgressDelegate progress = null)
		{
			return _processor.Erase(operateOnLayerID, progress);
		}

		public MiplMaskImage GetLuminosityMask()
		{
			return _processor.GetLuminosityMask();
		}

		public void SetMask(uint operateOnLayerID, MiplMaskImage mask)
		{
			_processor.SetMask(operateOnLayerID, mask);
		}

		public MiplImage GetExportImage(ImageProcessorSettingsWrapper imageProcessorSettingsWrapper)
		{
			return _processor.GetExportImage(imageProcessorSettingsWrapper);
		}

		public MiplImage PrepareCloneAndStamp()
		{
			return _processor.PrepareCloneAndStamp();
		}

		public MiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop)
		{
			return _processor.PrepareCloneAndStamp(imageProcessingRect, imageResultSize, applyCrop);
		}

		public void FullClear()
		{
			_processor.fullClear();
		}

		public Rectangle GetUpdatedRect(uint idLayer, Rectangle imageRect, Rectangle finalRect, Size imageSize)
		{
			return _processor.GetUpdatedRect(idLayer, imageRect, finalRect, imageSize);
		}

		public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
		{
			_processor.SetImageMappingMode(layerId, imageMappingMode, ignoreRotation);
		}

		public MiplGLImage GetResultGLImage(Size imageSize)
		{
			return _processor.GetLastGLResult(imageSize);
		}

		public MiplGLImage GetOriginalGLImage(Rectangle imageRect, Size imageSize)
		{
			return _processor.GetOriginalGL(imageRect, imageSize);
		}

		public MiplImageData GetOriginalMiplImageData()
		{
			return _processor.GetOriginalMiplImageData();
		}

		public MiplImageData GetLastResultMiplImageData()
		{
			return _processor.GetLastResultMiplImageData();
		}

		public void SetLayerNeedReblend(uint layerID)
		{
			_processor.SetLayerNeedReblend(layerID);
		}

		public void SetUpdateCallback(Action action)
		{
			_processor.SetUpdateCallback(action);
		}

		public void AbortProcessing()
		{
			_processor.AbortProcessing();
		}

		public void ChangeCanvasSize(Size oldCanvas)
		{
			_processor.ChangeCanvasSize(oldCanvas);
		}

		public CropSettingWrapper GetCropDescription()
		{
			return _processor.GetCropDescription();
		}

		/// <summary>
		/// The order matters. The update callback is detached and processing aborted before the
		/// native processor is disposed, so no callback or running job reaches a released
		/// processor. The disposing flag is not consulted.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed) return;
			if (_processor != null)
			{
				_processor.SetUpdateCallback(null);
				AbortProcessing();
				_processor.Dispose();
			}
			_processor = null;

			_disposed = true;
		}

	   /// <summary>
	   /// Finalization is suppressed because all release work is done here.
	   /// </summary>
	   public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
