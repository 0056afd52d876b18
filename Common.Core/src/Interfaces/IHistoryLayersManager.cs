/*
 * Layer and filter edits that name their target by uint layer, filter and layout IDs rather than
 * by the current selection. The edits cover masks, blend modes, opacity, effect values, ordering
 * and transforms. ILayersManager extends this contract, so every manager implementation also
 * implements these members.
 */
using System.Collections.Generic;
using System.Drawing;
using Common.Core.Interfaces.Filters;
using MiplWrapper;
using Common.Core.DataModels.Parameters;

namespace Common.Core.Interfaces
{
	public interface IHistoryLayersManager 
	{
		ILayer CurrentLayer { get; }

		IReadOnlyCollection<ILayer> Layers { get; }

		void SetLayerName(uint layerID, string name);

		Size GetPreferredCanvasSize();

		/// <summary>
		/// historyFilter defaults to null, so callers can add a filter from just a layer ID and
		/// filter name.
		/// </summary>
		IFilterDTO AddFilter(uint layerID, string filterName, IFilterDTO historyFilter = null);

		/// <summary>
		/// Two overloads exist: this one takes a raw double, and the next takes a second IEffectDTO
		/// as the source of the value. Both report a bool result.
		/// </summary>
		bool SetEffectParameter(IEffectDTO effect, double value);

		bool SetEffectParameter(IEffectDTO effect, IEffectDTO historyEffect);		

		void MoveFilter(uint layerID, uint filterID, uint moveOverFilterID);

		void SetMask(ILayout layout, List<byte> mask);

		void SetFilterEnabled(uint layerID, uint filterID, bool isEnable);

		void SetLayerEnabled(uint layerID, bool isEnable);

		void RemoveLayer(uint layerID);

		void RemoveFilter(uint layerID, uint filterID);

		void SetFiltersAmount(uint layerID, double newAmount);

		void SetFilterBlendMode(uint layerID, uint filterID, BlendModeEnum blendMode);

		void SetFilterOpacity(uint layerID, uint filterID, double opacity);

		void SetParameterOptionalDataInfo(IEffectDTO effect, object optionalDataInfo);

		void SetParameterOptionalData(IEffectDTO effect, object optionalData);
		
		/// <summary>
		/// id is nullable and defaults to null, so a caller may omit it.
		/// </summary>
		ILayer AddAdjustmentLayerAfterLayer(uint afterLayerID, uint? id = null);

		ILayer AddImageLayerAfterLayer(AddImageLayerParameters parameters);

		void MoveLayer(uint layerID, uint moveOverLayerID);

		void SetLayerOpacity(uint layerID, double opacity);

		void SetLayerBlendMode(uint layerID, BlendModeEnum blendMode);

		void SetTransformMatrixFromDocument(SetTransformMatrixParameters parameters);

		void ChangeCanvasSize(Size oldCanvasSize);
	}
}
