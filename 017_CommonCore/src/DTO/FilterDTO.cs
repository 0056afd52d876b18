/*
 * One filter of a layer's filters group: its type and name, its effects and nested sub-filters,
 * its opacity, blend mode, enabled state and mask, and the IDs of its parent filter and its layer.
 * State changes on every edit and MaskState on every mask change, both as new Guids, or are set
 * back from a history step. Reset returns opacity, blend mode and every effect to the defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.DTO
{
	public class FilterDTO : IFilterDTO, IFilterMIPL
	{
		public FilterDTO(Filters filterType, string name, uint id, uint parentID, bool isHidden, uint layerID)
		{
			FilterType = filterType;
			Name = name;
			ID = id;
			ParentID = parentID;
			IsHidden = isHidden;
			ParentLayerID = layerID;
			Effects = new List<IEffectDTO>();
			State = Guid.NewGuid();
			HistoryId = Guid.NewGuid();
		}

		public Filters FilterType { get; }
		public uint ID { get; }
		public string Name { get; }
		public uint ParentID { get; }
		public uint ParentLayerID { get; }
		public List<byte> Mask { get; set; }
		public BitmapSource ImageMask { get; set; }
		public double Opacity { get; set; } = 1;
		public BlendModeEnum BlendMode { get; set; } = BlendModeEnum.BlendNormal;
		public bool IsBlendModeChanged { get; set; }
		public LayerEnabledEnum LayerEnabled { get; set; } = LayerEnabledEnum.Enable;
		public Guid State { get; private set; }
		public Guid MaskState { get; private set; }
		public Guid HistoryId { get; private set; }
		public bool IsHidden { get; private set; }
		public List<IEffectDTO> Effects { get; set; }
		public List<IFilterDTO> SubFilters { get; set; }
		public bool IsFilterWrapped { get; set; }

		/// <summary>
		/// A hidden filter, such as the initial RAW develop filter, keeps its place in the group.
		/// </summary>
		public bool IsFilterUnchangeable => IsHidden;

		/// <summary>
		/// The filters group that holds this filter; set when the filter is put into a group.
		/// </summary>
		internal IFiltersGroupMIPL Parent { get; set; }

		IFiltersGroupMIPL IFilterMIPL.Parent => Parent;

		public void ChangeState()
		{
			State = Guid.NewGuid();
		}

		public void ChangeMaskState()
		{
			MaskState = Guid.NewGuid();
		}

		public void SetStateFromHistory(Guid state)
		{
			State = state;
		}

		public void SetMaskStateFromHistory(Guid maskState)
		{
			MaskState = maskState;
		}

		public void SetIsHiddenFilter(bool isHidden)
		{
			IsHidden = isHidden;
		}

		public void Reset()
		{
			Opacity = 1;
			BlendMode = BlendModeEnum.BlendNormal;
			IsBlendModeChanged = false;
			foreach (var effect in Effects.OfType<EffectDTO>().Where(x => !x.DoNotReset))
			{
				effect.Value = effect.Default;
				effect.OptionalData = CopyOptionalData.Copy(effect.OptionalDataDefault, effect.OptionalDataType);
				effect.ChangeState();
			}
			ChangeState();
		}

		/// <summary>
		/// Effects and sub-filters are cloned too, so the clone can be edited on its own.
		/// </summary>
		public object Clone()
		{
			var clone = (FilterDTO)MemberwiseClone();
			clone.Mask = Mask == null ? null : new List<byte>(Mask);
			clone.Effects = Effects?.Select(x => (IEffectDTO)x.Clone()).ToList();
			clone.SubFilters = SubFilters?.Select(x => (IFilterDTO)x.Clone()).ToList();
			return clone;
		}
	}
}
