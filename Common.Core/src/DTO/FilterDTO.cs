/*
 * One filter of a layer's filters group, a layout like its layer: its type and name, its effects
 * and nested sub-filters, and the IDs of its parent filter and its layer. Reset returns opacity,
 * blend mode and every effect to the defaults.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.DTO
{
	public class FilterDTO : Layout, IFilterDTO, IFilterMIPL
	{
		public FilterDTO(Filters filterType, string name, uint id, uint parentID, bool isHidden, uint layerID)
			: base(id)
		{
			FilterType = filterType;
			Name = name;
			ParentID = parentID;
			IsHidden = isHidden;
			ParentLayerID = layerID;
			Effects = new List<IEffectDTO>();
		}

		public Filters FilterType { get; }
		public string Name { get; }
		public uint ParentID { get; }
		public uint ParentLayerID { get; }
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
