/*
 * Service-level layer commands that mirror many ILayersManager members by name and parameters.
 * Several of them return void where the manager returns an ILayer or ILayout:
 * AddAdjustmentLayerAfterCurrent, AddImageLayerAfterCurrent and SetLuminosityMask. CompleteErase
 * and CompleteCloneAndStamp take fewer arguments than the manager versions, with no cache file
 * name and no image. The service adds merge, stamp, current-layer opacity and filters-amount
 * setters, and a CanAddNewLayer check.
 */
using System.Collections.Generic;
using System.Windows.Media;
using MiplWrapper;
using Common.Infrastructure.Enums;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Сервис работы со слоями
	/// </summary>
	public interface ILayersService
	{
		void AddAdjustmentLayerAfterCurrent();

		void AddImageLayerAfterCurrent(MiplImage image, string layerName, string fileName);
		
		void ChangeLayerEnabled(uint layerID);
		
		IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn);

		void PrepareFilterDodgeBurn(uint layerID, uint filterDodgeBurnID);

		void MoveLayer(uint layerID, uint moveOverLayerID);

		void RemoveLayer(uint layerID);

		void SetCurrentLayer(uint layerID);

		void SetCurrentLayout(uint layoutID);

		/// <summary>
		/// SetCurrentLayerOpacity and SetCurrentFiltersAmount take no layer ID, so they act on
		/// whichever layer is current.
		/// </summary>
		void SetCurrentLayerOpacity(double opacity);
		
		void SetCurrentFiltersAmount(double opacity);

		void SetLayerOpacity(uint layerID, double opacity);
		
		/// <summary>
		/// PreviewUpdateOpacity and PreviewUpdateFiltersAmount take a layer ID and a double, the
		/// same shape as SetLayerOpacity.
		/// </summary>
		void PreviewUpdateOpacity(uint layerID, double opacity);

		void PreviewUpdateFiltersAmount(uint layerID, double opacity);
		
		/// <summary>
		/// Установить блендинг режим
		/// </summary>
		/// <param name="layerID">ID слоя</param>
		/// <param name="blendMode">Блендинг режим</param>
		void SetBlendMode(uint layerID, BlendModeEnum blendMode);

		void PreviewBlendMode(uint layerID, BlendModeEnum blendMode);

		void ReturnBlendModeAfterPreview(uint layerID, BlendModeEnum blendMode);
		
		ILayer GetCurrentLayer();

		ILayout GetCurrentLayout();

		IFilterDTO GetLensCorrectionFilter(uint layerID);

		IFilterDTO GetOrCreateLensCorrectionFilter(uint layerID);

		bool IsCanContainLensCorrectionFilter(uint layerID);

		void SetAllFilterDisableForExtraFilter(uint layerID);

		void SetAllFilterEnableForExtraFilter(uint layerID);

		void SetShowHotPixels(bool show);

		void SetShowColdPixels(bool show);

		/// <summary>
		/// Takes only the erase layer ID, while ILayersManager.CompleteErase also needs a cache
		/// file name.
		/// </summary>
		void CompleteErase(uint eraseLayerID);

		ILayout Erase(uint eraseLayerID, string layerName);

		ILayout PrepareErase(uint operateOnLayerID, string layerName);

		void SetLuminosityMask(uint layerID);

		void CompleteCloneAndStamp(uint eraseLayerID, string layerName);

		uint PrepareCloneAndStamp(uint operateOnLayerID);

		void CancelCloneAndStamp(uint cloneAndStampLayerID);

		/// <summary>
		/// Объединить слои
		/// </summary>
		/// <param name="onlyVisible">Только видимые слои</param>
		void MergeLayers(bool onlyVisible);

		void StampLayers();

		void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode);

		TransformPreparedImages PrepareTransform(uint layerId);

		/// <summary>
		/// Takes a WPF Matrix directly, whereas ILayersManager loads one through
		/// SetTransformMatrixParameters.
		/// </summary>
		void SetTransformMatrix(uint layerId, Matrix matrix);

		Dictionary<string, object> GetFilterExpandedData(uint layerId, Common.Infrastructure.Enums.Filters filterType);

		void SetLayerName(uint layerId, string name);

		/// <summary>
		/// Gives callers a bool check before they call AddAdjustmentLayerAfterCurrent or
		/// AddImageLayerAfterCurrent.
		/// </summary>
		bool CanAddNewLayer();
	}
}
