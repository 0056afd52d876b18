/*
 * Declares parameterless relays for moving between images and for copying, pasting, syncing or
 * resetting adjustments; a derived manager creates and assigns them.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class GalleryCommandManager
    {
        public abstract CommandMediator NavigateToNextImage { get; protected set; }

        public abstract CommandMediator NavigateToPreviousImage { get; protected set; }

        public abstract CommandMediator CopyAdjustment { get; protected set; }

        public abstract CommandMediator SyncAdjustment { get; protected set; }

        public abstract CommandMediator ResetAdjustment { get; protected set; }

        public abstract CommandMediator PasteAdjustment { get; protected set; }
    }
}
