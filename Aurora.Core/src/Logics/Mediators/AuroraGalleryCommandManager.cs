/*
 * The gallery relays of the other edition; this program has no gallery, so nothing handles them.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Mediators
{
    /// <summary>
    /// Its six relays are created by property initializers when the container first builds this
    /// manager, and nothing here gives them an action or a can-execute check.
    /// </summary>
    public class AuroraGalleryCommandManager : GalleryCommandManager
    {
        public override CommandMediator NavigateToNextImage { get; protected set; } = new CommandMediator();
        public override CommandMediator NavigateToPreviousImage { get; protected set; } = new CommandMediator();
        /// <summary>
        /// The four adjustment relays, like the two navigation ones, are separate objects, so
        /// giving one a handler leaves the rest untouched.
        /// </summary>
        public override CommandMediator CopyAdjustment { get; protected set; } = new CommandMediator();
        public override CommandMediator SyncAdjustment { get; protected set; } = new CommandMediator();
        public override CommandMediator ResetAdjustment { get; protected set; } = new CommandMediator();
        public override CommandMediator PasteAdjustment { get; protected set; } = new CommandMediator();
    }
}
