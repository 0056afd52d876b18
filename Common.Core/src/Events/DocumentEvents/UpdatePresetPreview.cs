using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A preset's preview was rendered.
    /// </summary>
    public class UpdatePresetPreview : PubSubEvent<PresetUpdatePreviewParameters>
    {
    }
}
