using System.Windows.Input;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Holds information about keyup Alt event
    /// </summary>
    public class AltKeyUpEvent : PubSubEvent<KeyEventArgs> { }
}
