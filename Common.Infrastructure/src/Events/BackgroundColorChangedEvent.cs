/*
 * Prism pub-sub message passing the new background as a WPF SolidColorBrush.
 */
using System.Windows.Media;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class BackgroundColorChangedEvent : PubSubEvent<SolidColorBrush>
    {
        
    }
}
