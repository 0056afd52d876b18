/*
 * Editor-side filter: its type, mask bitmap, effect list, nested sub-filters, parent and
 * parent-layer IDs, and wrapped and unchangeable flags. It is also an ILayout and cloneable.
 */
using Common.Infrastructure.Enums;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Common.Core.Interfaces.Filters;

public interface IFilterDTO : ILayout, ICloneable
{
    Common.Infrastructure.Enums.Filters FilterType { get; }

    #region MaskFilter

    BitmapSource ImageMask { get; set; }

    #endregion

    List<IEffectDTO> Effects { get; }
    List<IFilterDTO> SubFilters { get; set; }
    uint ParentID { get; }
    uint ParentLayerID { get; }
    bool IsFilterWrapped { get; }
    bool IsFilterUnchangeable { get; }
}
