/*
 * Payload-free Prism message, so subscribers must reread the workspace list themselves.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class WorkspacesListChangedEvent : PubSubEvent
    {
        
    }
}
