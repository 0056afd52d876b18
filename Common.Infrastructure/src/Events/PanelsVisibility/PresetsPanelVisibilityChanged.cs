/*
 * Prism pub-sub message with a bool payload for the presets panel's visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    public class PresetsPanelVisibilityChanged : PubSubEvent<bool>
    {
    }
}
