using System.Windows.Input;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Holds information about keydown Alt event
    /// </summary>
    public class AltKeyDownEvent : PubSubEvent<KeyEventArgs> { }
}
