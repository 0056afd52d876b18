using System.Collections.Generic;
using MiplWrapper;
using Prism.Events;

namespace Common.Infrastructure.Events.PickerEvents
{
    /// <summary>
    /// The colours around the picker changed; carries them row by row, null outside the image.
    /// </summary>
    public class PreviewMatrixDataChanged : PubSubEvent<List<ColorData>>
    {
    }
}
