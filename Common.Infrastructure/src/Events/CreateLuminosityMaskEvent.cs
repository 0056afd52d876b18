using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Defines event for quick access to luminosity mask creation window.
    /// </summary>
    public class CreateLuminosityMaskEvent : PubSubEvent<uint>
    {
    }
}
