/*
 * The filters group of a layer or of a preset: its filters in order, amount, name, Uuid, group
 * identifier (workspace or preset group), priority, favourite flag and preset file. A filter put
 * into the group gets the group as its parent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DTO
{
	public class FiltersGroupDTO : IFiltersGroupDTO, IFiltersGroupMIPL
	{
		private FilterList _filters;

		public FiltersGroupDTO()
		{
			_filters = new FilterList(this);
		}

		public uint ID { get; set; }
		public int IdGroup { get; set; }
		public string Name { get; set; }
		public double Amount { get; set; } = 1;
		public string Uuid { get; set; }
		public bool IsFavorite { get; set; }
		public string PresetFilePath { get; set; }
		public bool IsCompositePreset { get; set; }
		public uint LayerID { get; set; }
		public string GroupIdentifier { get; set; }
		public byte Priority { get; set; }

		public IList<IFilterDTO> Filters
		{
			get => _filters;
			set
			{
				_filters = new FilterList(this);
				foreach (var filter in value ?? Enumerable.Empty<IFilterDTO>())
				{
					_filters.Add(filter);
				}
			}
		}

		/// <summary>
		/// The filters are cloned, so the clone can be changed without touching this group.
		/// </summary>
		public object Clone()
		{
			var clone = (FiltersGroupDTO)MemberwiseClone();
			clone.Filters = Filters.Select(x => (IFilterDTO)x.Clone()).ToList();
			return clone;
		}

		private class FilterList : Collection<IFilterDTO>
		{
			private readonly FiltersGroupDTO _group;

			public FilterList(FiltersGroupDTO group)
			{
				_group = group;
			}

			protected override void InsertItem(int index, IFilterDTO item)
			{
				if (item is FilterDTO filter)
				{
					filter.Parent = _group;
				}
				base.InsertItem(index, item);
			}
		}
	}
}
