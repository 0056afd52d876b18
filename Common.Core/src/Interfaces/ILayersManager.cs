/*
 * Full layer-manager contract built on IHistoryLayersManager. It adds the current layer, layout
 * and filter selection, batch and waiting render requests, and preview setters alongside the
 * inherited committing setters. It also covers the erase and clone-and-stamp workflows, merge and
 * stamp results, lens and RAW corrections, orientation, and transform handling. Overloads without
 * a layer ID act on state the manager already holds, which SetCurrentLayer and SetCurrentLayout
 * select. Several operations come as Prepare, Complete and Cancel calls, or as Start/Stop and
 * Begin/End pairs.
 */
using System;
using System.Collections.Generic;
using MiplWrapper;
using System.Drawing;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using Common.Core.DataModels;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Менеджер слоев
	/// </summary>
	public interface ILayersManager : IHistoryLayersManager, IDisposable
	{
		/// <summary>
		/// Текущий фильтр
		/// </summary>
		IFilterDTO CurrentFilter { get; }

		/// <summary>
		/// Текущий слой, который будет участвовать во всех операциях с фильтрами
		/// </summary>
		ILayout CurrentLayout { get; }

		IImageStorage ImageStorage { get; }

		/// <summary>
		/// Redeclares the inherited Layers with the same type, hiding it; one implicit public
		/// property satisfies both.
		/// </summary>
		new IReadOnlyCollection<ILayer> Layers { get; }

		IProcessingManager ProcessingManager { get; }

		/// <summary>
		/// isWait defaults to true, so a caller must pass false explicitly to get the non-waiting
		/// form.
		/// </summary>
		void ForceRenderCurrentState(bool isWait = true);

		/// <summary>
		/// Копировать результат обработки из процессора слоя увеличения в процессор слоя
		/// с масштабом 100%, иначе при операциях с данными последнего,
		/// результат меняться будет на результат предыдущего процессора
		/// </summary>
		void CopyProcessorFromZoom();

		/// <summary>
		/// Добавить фильтр для текущего слоя
		/// </summary>
		/// <param name="filterName">Имя фильтра</param>
		void AddFilter(string filterName);

		ILayer GetLayer(uint id);

		/// <summary>
		/// Запрос на совокупность операций над слоями
		/// </summary>
		/// <param name="operations">Операции</param>
		void BatchLayerOperationRequested(IEnumerable<ProcessingOperation> operations);

		void ChangeLayerEnabled(uint layerID);
		
		ILayer AddAdjustmentLayerAfterCurrent();

		/// <summary>
		/// Unlike AddImageLayerAfterLayer, which takes AddImageLayerParameters, this takes the
		/// image and names directly and places the layer after the current one.
		/// </summary>
		ILayer AddImageLayerAfterCurrent(MiplImage image, string layerName, string fileName);
		
		void SetCurrentLayer(uint layerID);

		void SetCurrentLayout(uint layoutID);

		void SetCurrentModeLayout();

		List<ILayer> CloneLayers();

		void SetLayerOriginalTextureModyfied(uint layerID);

		void PrepareFilterDodgeBurn(uint layerID, uint filterDodgeBurnID);

		/// <summary>
		/// GetFilterDodgeBurn takes a filter and returns a filter, while GetFiltersDodgeBurn takes
		/// the parent ILayer rather than an ID and returns a list.
		/// </summary>
		IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn);

		List<IFilterDTO> GetFiltersDodgeBurn(ILayer parentLayer);

		/// <summary>
		/// The lookup and get-or-create forms take only a layer ID.
		/// IsCanContainLensCorrectionFilter gives callers a bool check for the same ID.
		/// </summary>
		IFilterDTO GetLensCorrectionFilter(uint layerID);

		IFilterDTO GetOrCreateLensCorrectionFilter(uint layerID);

		/// <summary>
		/// Returns the same IFiltersGroupDTO type that ILayer.PresetCreated and UpdateFilterGroup
		/// accept.
		/// </summary>
		IFiltersGroupDTO CloneFiltersGroupForNewPreset(uint layerID);

		bool IsCanContainLensCorrectionFilter(uint layerID);

		/// <summary>
		/// Перезагрузить маску
		/// </summary>
		/// <param name="id">ID layout, может быть слоем или фильтрами</param>
		/// <returns>Ends when the mask has been read back into the layout.</returns>
		System.Threading.Tasks.Task LayoutMaskUpdate(uint id, bool isUpdateOnlyPreview = false, bool isCacheMask = false);

		/// <summary>
		/// Добавить ожидающую обработку операций и ожидать результат обработки
		/// </summary>
		/// <param name="operations">Операции</param>
		void LayerOperationsWaitRender(IEnumerable<ProcessingOperation> operations);

		/// <summary>
		/// Загрузить изображение и дождаться рендера
		/// </summary>
		/// <param name="image">Данные</param>
		/// <param name="pathToFile">Путь к файлу</param>
		/// <param name="layerName">Имя слоя</param>
		/// <param name="middleImage">Изображение в процессоре</param>
		ILayer LoadImageWaitRender(MiplImage image, string pathToFile, string layerName, MiplImageData middleImage, bool isNewDocument);

		/// <summary>
		/// Drops the layer ID of the inherited MoveFilter, so the layer comes from state the
		/// manager holds.
		/// </summary>
		void MoveFilter(uint filterID, uint moveOverFilterID);

		void ResetFilter(uint layerID, uint filterID);

		void ResetAllFilters(uint layerID);

		/// <summary>
		/// Изменить значение фильтра перед применением
		/// </summary>
		/// <param name="effect">Модель изменяемого эффекта</param>
		/// <param name="value">Новое значение</param>
		void PreviewSetEffectParameter(IEffectDTO effect, double value);

		/// <summary>
		/// Изменить значения фильтров перед применением за одну операцию
		/// </summary>
		/// <param name="effectValuePairs">Список пар эффект-значение</param>
		void PreviewSetEffectsParameters(IList<System.Tuple<IEffectDTO, double>> effectValuePairs);
		
		/// <summary>
		/// The preview setters have the same parameters as committing members:
		/// PreviewSetFiltersAmount matches SetFiltersAmount, PreviewSetOpacity matches
		/// SetLayerOpacity, and PreviewSetOpacityFilter matches SetFilterOpacity.
		/// </summary>
		void PreviewSetFiltersAmount(uint layerID, double newAmount);
		
		void PreviewSetOpacity(uint layerID, double newOpacity);

		void PreviewSetOpacityFilter(uint layerID, uint filterID, double newOpacity);

		/// <summary>
		/// RemoveFilter(uint) omits the layer ID that the inherited RemoveFilter takes;
		/// RemoveAllFilter takes only a layer ID.
		/// </summary>
		void RemoveFilter(uint filterID);

		void RemoveAllFilter(uint layerID);
		
		/// <summary>
		/// Удалить слои
		/// </summary>
		/// <param name="onlyVisible">Только видимые слои</param>
		/// <returns>
		/// Количество удаленных слоев
		/// </returns>
		uint RemoveLayers(bool onlyVisible);

		void SelectFilter(uint filterID);

		void SetAllFilterDisableForExtraFilter(uint layerID);

		void SetAllFilterEnableForExtraFilter(uint layerID);

		/// <summary>
		/// Batch counterpart of the bool-returning SetEffectParameter: it takes effect-value pairs
		/// and returns a list of effect-bool tuples.
		/// </summary>
		List<System.Tuple<IEffectDTO, bool>> SetEffectsParameters(IList<System.Tuple<IEffectDTO, double>> effectValuePairs);

		void SetFilterWrapped(uint layerID, uint filterID, bool isFilterWrapped);

		/// <summary>
		/// PreviewBlendMode and ReturnBlendModeAfterPreview both take a blend mode, so the caller
		/// supplies the mode to return to.
		/// </summary>
		void PreviewBlendMode(uint layerID, BlendModeEnum blendMode);

		void ReturnBlendModeAfterPreview(uint layerID, BlendModeEnum blendMode);

		/// <summary>
		/// isUpdateMaskPreview defaults to true; the inherited SetMask has no such flag.
		/// </summary>
		void SetMask(ILayout layout, List<byte> mask, bool isUpdateMaskPreview = true);
		
		void PreviewSetOptionalData(IEffectDTO effect, object newOptionalData);

		void UpdateFilterGroup(uint layerID, IFiltersGroupDTO presetData);

		void SetWorkspace(uint layerID, string workspaceId);

		void SetShowColdPixels(bool show);

		void SetShowHotPixels(bool show);

		/// <summary>
		/// In the erase workflow, PrepareErase and Erase return an ILayout, CompleteErase takes the
		/// erase layer ID and a cache file name, and CancelErase takes nothing.
		/// </summary>
		void CompleteErase(uint eraseLayerID, string cacheNameImageFile);

		ILayout Erase(uint eraseLayerID, string layerName);

		ILayout PrepareErase(uint operateOnLayerID, string layerName);

		/// <summary>
		/// StartDocumentLoad and StopDocumentLoad are a parameterless pair with no return value.
		/// </summary>
		void StartDocumentLoad();

		void StopDocumentLoad();
		
		ILayout SetLuminosityMask(uint layerID);

		MiplImage GetCloneAndStampResult();

		/// <summary>
		/// Unlike ILayersService.CompleteCloneAndStamp, this also takes the resulting MiplImage and
		/// a cache file name.
		/// </summary>
		void CompleteCloneAndStamp(uint cloneAndStampLayerID, MiplImage image, string layerName, string cacheNameImageFile);

		/// <summary>
		/// Returns a uint, and the complete and cancel calls each take a cloneAndStampLayerID.
		/// </summary>
		uint PrepareCloneAndStamp(uint operateOnLayerID);

		void CancelCloneAndStamp(uint cloneAndStampLayerID);

		void CancelErase();

		MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerId);

		/// <summary>
		/// GetMergeLayersResult and GetStampLayersResult take no arguments, unlike
		/// ILayersService.MergeLayers, which takes onlyVisible.
		/// </summary>
		MiplImage GetMergeLayersResult();

		MiplImage GetStampLayersResult();

		/// <summary>
		/// ignoreRotation defaults to false.
		/// </summary>
		void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation = false);

		/// <summary>
		/// isUpdatePreviewsAndMasks defaults to true. UpdatePreviewAndMasksAfterFlipRotate is a
		/// separate entry point that takes a FlipRotateInfoDiff.
		/// </summary>
		void SetImageOrientation(Infrastructure.Models.FlipRotate.FlipRotateInfo flipRotateInfo, bool isUpdatePreviewsAndMasks = true);

		/// <summary>
		/// Подготовить миплимейдж исходных изображений для Transform с учетом FlipRotateInfo
		/// </summary>
		/// <param name="layerId">Id слоя</param>
		/// <returns>TransformPreparedImages</returns>
		TransformPreparedImages PrepareTransform(uint layerId);

		/// <summary>
		/// Загрузить матрицу трансформации для коррекции
		/// </summary>
		void SetTransformMatrixWaitRender(Common.Core.DataModels.Parameters.SetTransformMatrixParameters parameters);

		/// <summary>
		/// Returns a nullable Matrix, so callers must handle a missing value. matrixForDoc has no
		/// default.
		/// </summary>
		System.Windows.Media.Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc);

		void ApplyFillImageModeTolayer(uint layerId);

		void UpdatePreviewAndMasksAfterFlipRotate(Common.Infrastructure.DataModels.FlipRotateInfoDiff diff);

		/// <summary>
		/// Two overloads produce TemperatureTintData: one from an integer pixel position, the other
		/// from an already read float RGB pixel.
		/// </summary>
		TemperatureTintData GetTemperatureTint(System.Drawing.Point pixelPosition);

		TemperatureTintData GetTemperatureTint(PixelRGBFloat pixel);

		/// <summary>
		/// isRaw is passed in rather than read from a layer, since only a filters group is given.
		/// </summary>
		IEffectDTO GetDcpEffect(IFiltersGroupDTO filtersGroup, bool isRaw);

		/// <summary>
		/// Подготовить значения и применить их для филтра DcpProfile
		/// </summary>
		void SetDefringe(uint layerId, double newValue);

		/// <summary>
		/// Подготовить значения и применить их для филтра DcpProfile
		/// </summary>
		void SetChromaticAberration(uint layerId, double newValue);

		/// <summary>
		/// Подготовить значения и применить их для филтра DcpProfile
		/// </summary>
		void SetAutoLensCorrection(uint layerId, double newValue);

		/// <summary>
		/// BeginUpdate and EndUpdate are a parameterless pair with no return value.
		/// </summary>
		void BeginUpdate();

		void EndUpdate();
				
		/// <summary>
		/// Values are typed object, so callers cast whatever they read out by key.
		/// </summary>
		Dictionary<string, object> GetFilterExpandedData(uint layerId, Common.Infrastructure.Enums.Filters filterType);

		/// <summary>
		/// Hides both inherited Dispose declarations with the same signature; one public Dispose
		/// method satisfies all of them.
		/// </summary>
		new void Dispose();
	}
}
