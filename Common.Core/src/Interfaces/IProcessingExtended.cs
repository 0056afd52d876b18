/*
 * Declares how the editor drives one MIPL image processor. It builds a tree of adjustment, image
 * and filter layers with effects and edits their properties, masks and transforms. It also runs
 * brush, clone-and-stamp, gradient and erase tools, then renders or exports the result. Layers,
 * filters and effects are named by uint IDs the caller supplies, so one ID ties together the add,
 * parameter, move, query and remove calls for that node. Tool groups take their layer once, in a
 * controller or prepare call, and the later calls in that group carry no layer ID. Processor
 * copies can be taken and set back through the Render members.
 */
using Common.Core.Models;
using MiplWrapper;
using System.Collections.Generic;

namespace Common.Core.Interfaces;

/// <summary>
///     Provides base work with the Processor of Mipl.
/// </summary>
public interface IProcessingExtended
{
    #region Adjustmets Layers

    /// <summary>
    ///     Adds a adjustmet layer with specified ID.
    /// </summary>
    /// <param name="idLayer">ID of layer that will be added.</param>
    void AddAdjustmentLayer(uint idLayer);

    /// <summary>
    ///     Adds an adjustment layer with specified ID after layer with set id.
    /// </summary>
    /// <param name="idLayer">ID of layer that will be added.</param>
    /// <param name="insertAfterId">ID of layer after which the new layer will be added.</param>
    void AddAdjustmentLayer(uint idLayer, uint insertAfterId);

    #endregion

    #region Original Layer

    /// <summary>
    /// Takes MiplImageData rather than the MiplImage used by AddImageLayer, and no layer ID, so the
    /// original image is set apart from the ID-addressed layers.
    /// </summary>
    void SetImageAsOriginal(MiplImageData miplImage);

    #endregion

    #region Image Layers

    /// <summary>
    ///     Adds a image layer with specified ID.
    /// </summary>
    /// <param name="miplImage">Image added to layer.</param>
    /// <param name="idLayer">ID of layer that will be added.</param>
    void AddImageLayer(MiplImage miplImage, uint idLayer);

    /// <summary>
    /// Addressed by the layer ID given to AddImageLayer; the mapping mode and the ignoreRotation
    /// flag are set together in one call.
    /// </summary>
    void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation);

    /// <summary>
    ///     Adds a image layer with specified ID.
    /// </summary>
    /// <param name="miplImage">Image added to layer.</param>
    /// <param name="idLayer">ID of layer that will be added.</param>
    void AddImageLayer(MiplImage miplImage, uint idLayer, AddLayerParameters parameters);

    #endregion

    #region Filters

    /// <summary>
    ///     Adds a filter layer with specified ID.
    /// </summary>
    /// <param name="idParentLayer">ID of parent to which new layer will be added.</param>
    /// <param name="idLayer">ID of layer that will be added.</param>
    void AddFilterLayer(uint idParentLayer, uint idLayer);

    /// <summary>
    ///     Adds a first filter layer with specified ID.
    /// </summary>
    /// <param name="idParentLayer">ID of parent to which new layer will be added.</param>
    /// <param name="idLayer">ID of layer that will be added.</param>
    void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer);

    /// <summary>
    ///     Removes layer from processor.
    /// </summary>
    /// <param name="idLayer">ID of layer to be removed.</param>
    void RemoveLayer(uint idLayer);

    /// <summary>
    ///     Removes filter from processor.
    /// </summary>
    /// <param name="idFilter">ID of layer to be removed.</param>
    void RemoveFilter(uint idFilter);

    #endregion

    #region Effects

    /// <summary>
    /// Adds a named effect with its own ID under layer idLayer and passes an image with it; the
    /// same layer and effect ID pair addresses it later in SetEffectParameter,
    /// SetParameterOptionalData, GetEffectParameters and RemoveEffect.
    /// </summary>
    void AddEffect(MiplImage image, uint idLayer, uint idEffect, string nameEffect);

    /// <summary>
    ///     Sets value for any parameter in any effect in filter.
    /// </summary>
    /// <param name="idLayer">Filter ID.</param>
    /// <param name="idEffect">Effect ID.</param>
    /// <param name="nameParameter">Parameter name.</param>
    /// <param name="value">Value to be set.</param>
    void SetEffectParameter(uint idLayer, uint idEffect, string nameParameter, float value);

    /// <summary>
    /// Counterpart of SetEffectParameter for data that is not a single float, addressed by the same
    /// layer, effect and parameter name triple.
    /// </summary>
    void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData);

    /// <summary>
    /// Supplies a set of images keyed by uint ID in one call, apart from the single image passed
    /// per effect in AddEffect.
    /// </summary>
    void SetEffectContext(Dictionary<uint, MiplImage> pairs);

    /// <summary>
    /// Removes the effect named by the layer and effect pair, whereas RemoveFilter and RemoveLayer
    /// each take one ID.
    /// </summary>
    void RemoveEffect(uint idLayer, uint idEffect);

    /// <summary>
    /// Returns the current parameters of one effect as MiplParameter objects, the read side of
    /// SetEffectParameter.
    /// </summary>
    List<MiplParameter> GetEffectParameters(uint idLayer, uint idEffect);

    #endregion

    #region Working with the structure of layers

    /// <summary>
    ///     Moves layer to destination layer.
    /// </summary>
    /// <param name="idLayer">Sorce layer ID.</param>
    /// <param name="idMovedOver">Destination layer ID.</param>
    void MoveLayer(uint idLayer, uint idMovedOver);

    /// <summary>
    ///     Move filter to destination layer.
    /// </summary>
    /// <param name="idFilter">Sorce filter ID.</param>
    /// <param name="idMovedOver">Destination layer ID.</param>
    void MoveFilter(uint idFilter, uint idMovedOver);

    /// <summary>
    /// Reports the position as a signed int, while layers themselves are named by uint IDs.
    /// </summary>
    int GetLayerPosition(uint idLayer);

    /// <summary>
    ///     Resets all filter`s parameters to default values.
    /// </summary>
    /// <param name="idFilter">Filter Id.</param>
    void ResetFilterParameters(uint idFilter);

    /// <summary>
    ///     Removes all layers above layer with set id.
    /// </summary>
    /// <param name="idLayer">Layer id.</param>
    void RemoveAllAboveLayer(uint idLayer);

    #endregion

    #region Working with layer properties

    /// <summary>
    /// Read side of SetLayerEnabled.
    /// </summary>
    bool IsLayerEnabled(uint idLayer);

    /// <summary>
    /// Queried per layer; SetLayerNeedReblend in the brush region sets the matching flag for a
    /// layer.
    /// </summary>
    bool IsLayerNeedBlend(uint idLayer);

    /// <summary>
    ///     Sets layer enabled or disabled.
    /// </summary>
    /// <param name="idLayer">ID of layer.</param>
    /// <param name="enabled">Sets layer enabled or disabled.</param>
    void SetLayerEnabled(uint idLayer, bool enabled);

    /// <summary>
    ///     Sets layer opacity.
    /// </summary>
    /// <param name="idLayer">ID of layer.</param>
    /// <param name="opacity">Opacity value.</param>
    void SetLayerOpacity(uint idLayer, float opacity);

    /// <summary>
    ///     Sets a alignment of layer filters.
    /// </summary>
    /// <param name="idLayer">ID of layer.</param>
    /// <param name="amount">Alignment value.</param>
    void SetFiltersAmount(uint idLayer, float amount);

    /// <summary>
    ///     Gets layer nesting level.
    /// </summary>
    /// <param name="idLayer">ID of layer.</param>
    /// <returns>Level of nesting.</returns>
    uint GetLayerLevel(uint idLayer);

    /// <summary>
    ///     Gets layer opacity.
    /// </summary>
    /// <param name="idLayer">ID of layer.</param>
    /// <returns>Layer opacity.</returns>
    float GetLayerOpacity(uint idLayer);

    /// <summary>
    ///     Sets blend mode for layer.
    /// </summary>
    /// <param name="layerID">ID of layer.</param>
    /// <param name="blendMode">Blend mode value.</param>
    void SetBlendMode(uint layerID, BlendModeEnum blendMode);

    #endregion

    /// <summary>
    ///     Gets image data.
    /// </summary>
    /// <param name="size">Size of the current image.</param>
    /// <returns>MiplImage containings the image.</returns>
    MiplImage GetCurrentImage(System.Drawing.Size size);

    /// <summary>
    ///     Clears current processor cache.
    /// </summary>
    void ClearCache();

    /// <summary>
    ///     Sets a crop description to processor.
    /// </summary>
    /// <param name="cropAdjustment">Crop paraneters.</param>
    void SetCropDescription(ICropAdjustment cropAdjustment);

    #region Render

    /// <summary>
    ///     Sets MiplImageProcessor to processor.
    /// </summary>
    /// <param name="processor">MiplImageProcessor copy.</param>
    void SetMiplProcessor(MiplImageProcessor processor);

    /// <summary>
    ///     Returns copy of processor.
    /// </summary>
    /// <returns>Copy of processor.</returns>
    MiplImageProcessor CopyMiplImageProcessor();

    /// <summary>
    /// Returns copy of processor for preview.
    /// </summary>
    /// <param name="noRenderEffectsNames">Effects names which need to be ignored while rendering preview.</param>
    MiplImageProcessor CopyMiplImageProcessorForPreview(List<string> noRenderEffectsNames);

    /// <summary>
    ///     Renders processor.
    /// </summary>
    void Render(ulong operationID, Common.Core.Processing.RenderSetting renderSetting);

    #endregion

    /// <summary>
    ///     Shows mask of layer in Result.
    /// </summary>
    /// <param name="idLayer">ID of layer.</param>
    void ShowMaskLayerInResult(uint idLayer);

    #region For MIPL Brush

    /// <summary>
    /// Binds the brush tools to one layer; SetBrushSetting, SetMaskSetting, SetBrushMode and the
    /// stroke calls below take no layer ID.
    /// </summary>
    void CreateMiplBrushController(uint idLayer);

    void SetBrushSetting(BrushSettingWrapper brushSetting);

    void SetMaskSetting(MaskSettingWrapper brushSetting);

    /// <summary>
    /// Takes no arguments, so it acts on the settings passed earlier through SetMaskSetting and
    /// SetBrushSetting.
    /// </summary>
    void ForceDensityFeatherApplying();

    void SetBrushMode(BrushModeEnum brushMode);

    /// <summary>
    /// StartBrush, Stroke, FinishBrush, CancelBrush and ResetBrush carry nothing but the stroke
    /// point, so a stroke is a sequence of calls on the controller made by
    /// CreateMiplBrushController.
    /// </summary>
    void StartBrush();

    /// <summary>
    /// Points are WPF System.Windows.Point values with double coordinates, while sizes and
    /// rectangles elsewhere in this interface use System.Drawing.
    /// </summary>
    void Stroke(System.Windows.Point point);

    void FinishBrush();

    void CancelBrush();

    void ResetBrush();

    /// <summary>
    /// Sets the reblend flag that IsLayerNeedBlend reads for the same layer.
    /// </summary>
    void SetLayerNeedReblend(uint layerID);

    #endregion

    #region For Clone and Stamp

    /// <summary>
    /// Prepares clone-and-stamp and returns a MiplImage; the overload below limits work to a
    /// rectangle of the image, sets the result size and chooses whether crop is applied.
    /// </summary>
    MiplImage PrepareCloneAndStamp();
    MiplImage PrepareCloneAndStamp(System.Drawing.Rectangle imageProcessingRect, System.Drawing.Size imageResultSize, bool applyCrop);
    /// <summary>
    /// Binds clone-and-stamp to a layer, as CreateMiplBrushController does for the brush; the calls
    /// that follow take no layer ID.
    /// </summary>
    void CreateMiplCloneAndStampController(uint idLayer);

    void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting);

    void SetCloneAndStampBrushMode(BrushModeEnum brushMode);

    /// <summary>
    /// Clone and stamp points are set by two separate calls, each with a WPF point.
    /// </summary>
    void SetClonePoint(System.Windows.Point point);

    void SetStampPoint(System.Windows.Point point);

    void StartCloneAndStampBrush();

    void StrokeCloneAndStamp(System.Windows.Point point);

    /// <summary>
    /// Shows a result at a point without a stroke; paired with CancelPreviewCloneAndStamp.
    /// </summary>
    void PreviewCloneAndStamp(System.Windows.Point point);

    void CancelPreviewCloneAndStamp();

    void FinishCloneAndStampBrush();

    void CancelCloneAndStampBrush();

    void ResetCloneAndStampBrush();

    /// <summary>
    /// Returns the full clone-and-stamp result as a MiplImage.
    /// </summary>
    MiplImage GetCloneAndStampFullResult();

    #endregion For Clone and Stamp

    /// <summary>
    /// Both gradient calls take a settings wrapper and an isPreview flag, so one call serves both
    /// preview and final application.
    /// </summary>
    void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview);

    void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview);

    void SetImageOrientation(ImageOrientationEnum imageOrientationEnum);

    #region FlipRotate

    /// <summary>
    /// Has a getter and a setter, so the flip and rotate state can be read and restored as one
    /// value.
    /// </summary>
    Common.Infrastructure.Models.FlipRotate.FlipRotateInfo FlipRotateInfo { get; set; }

    #endregion

    /// <summary>
    /// Prepares a transform for one layer from separate foreground and background processor
    /// settings and returns them as a TransformImages.
    /// </summary>
    TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings);

    /// <summary>
    /// Sets the affine transform for a layer; GetTransformMatrix reads a WPF Matrix back for the
    /// same layer.
    /// </summary>
    void SetTransformMatrix(uint layerID, AffineTransformWrapper affineTransform);

    #region ForTransforms

    /// <summary>
    /// Return Matrix for layer. If on exist returns null. OptimizationParametrs with 0 for all members if can't process transformations temporary.
    /// </summary>
    /// <param name="idLayer">Id of operate layer</param>
    /// <param name="matrixForDoc">Calculate matrix for creating processor copy to save doc</param>
    /// <returns>matrix and parameters for transform</returns>
    System.Windows.Media.Matrix? GetTransformMatrix(uint idLayer, bool matrixForDoc);

    #endregion

    #region ForMasks

    /// <summary>
    ///  Get compressed mask data for operate layer.
    /// </summary>
    /// <param name="layerID">Layer id.</param>
    /// <returns>Compressed mask byte array.</returns>
    List<byte> GetMask(uint layerID);

    /// <summary>
    /// Takes the compressed byte list in the form GetMask returns, so a mask can be read and
    /// restored; the overload further down takes a full MiplMaskImage instead.
    /// </summary>
    void SetMask(uint layerID, List<byte> compressedMask);

    /// <summary>
    ///  Clear mask to black color.
    /// </summary>
    /// <param name="layerID">Layer id.</param>
    void ClearMask(uint layerID);

    /// <summary>
    /// Remove mask for operated layer.
    /// </summary>
    /// <param name="layerID">Layer id.</param>
    void RemoveMask(uint layerID);

    /// <summary>
    /// FillMask, ClearMask and InvertMask each act on the whole mask of one layer, given only its
    /// ID.
    /// </summary>
    void FillMask(uint layerID);

    /// <summary>
    /// Creates a mask for a layer, set up from one float value.
    /// </summary>
    void CreateMaskWithSize(uint layerID, float value);

    void InvertMask(uint layerID);

    /// <summary>
    /// CopyMask and PasteMask take only a layer ID, so the copied mask is kept inside the
    /// implementation between the two calls.
    /// </summary>
    void CopyMask(uint layerID);

    void PasteMask(uint layerID);

    /// <summary>
    /// Returns a layer's mask thumbnail as a WPF BitmapSource.
    /// </summary>
    System.Windows.Media.Imaging.BitmapSource GetMaskThumbnail(uint idLayer);

    /// <summary>
    /// Hot and cold pixel display are switched by two independent flags.
    /// </summary>
    void SetShowHotPixels(bool show);

    void SetShowColdPixels(bool show);

    /// <summary>
    /// Returns MiplMaskEmptyParameters for one layer's mask.
    /// </summary>
    MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerID);

    #region Erase

    /// <summary>
    /// Returns a MiplImage for erasing; Erase works on the layer named by operateOnLayerID and
    /// returns a MiplImage.
    /// </summary>
    MiplImage PrepareErase();

    /// <summary>
    /// progress defaults to null, so callers may leave it out.
    /// </summary>
    MiplImage Erase(uint operateOnLayerID, ImageInpaintProgressDelegate progress = null);

    #endregion

    #region Select

    /// <summary>
    ///  Get mask calculated by luminosity.
    /// </summary>
    /// <returns>MiplMaskImage of calculated mask.</returns>
    MiplMaskImage GetLuminosityMask();

    /// <summary>
    /// Manualy set mask for layer. Wrong set layerID force error or other unespeted behavior.
    /// </summary>
    /// <param name="layerId">Layer id. Set need mask.</param>
    /// <param name="mask">Full mask (min and max). Wrong set layerID force error or other unespeted behavior.</param>
    void SetMask(uint layerId, MiplMaskImage mask);

    /// <summary>
    ///  Export image using MIPL.
    /// </summary>
    void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings);

    /// <summary>
    /// Overload with an explicit list of ILayer, so the export works from a chosen set of layers.
    /// </summary>
    void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<ILayer> layers);

    #endregion

    #endregion

    #region for show brush on canvas
    /// <summary>
    /// Orientation used for showing the brush on the canvas, set apart from SetImageOrientation.
    /// </summary>
    void SetBrushImageOrientation(ImageOrientationEnum imageOrientation);
    #endregion

    /// <summary>
    /// Reports whether rendering can be aborted.
    /// </summary>
    bool GetCanAbortRendering();

    /// <summary>
    /// Call this two function to abort rendering in progress.
    /// First function will set flag in MIPL processor new behavior.
    /// Second will cansel task. Task sometime NOT CANCELED because it NOT !! wait Abort or Finish rendering
    /// </summary>
    void AbortProcessing();

    /// <summary>
    /// Takes the canvas size from before the change, so the implementation can compare it with the
    /// current one.
    /// </summary>
    void ChangeCanvasSize(System.Drawing.Size oldCanvasSize);
}
