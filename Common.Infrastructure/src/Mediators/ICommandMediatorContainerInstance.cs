/*
 * Read-only view of one set of command managers, with one getter for each area from batch work to
 * panel visibility. It has no setters, so callers can use a manager but cannot replace it through
 * this contract. It exposes GalleryCommandManager where the common container has a presets manager
 * instead.
 */
using Common.Infrastructure.Mediators.Abstract;

namespace Common.Infrastructure.Mediators
{
    public interface ICommandMediatorContainerInstance
    {
        BatchCommandManager              BatchManager               { get; }
        ContentCommandManager            ContentManager             { get; }
        FilesCommandManager              FilesManager               { get; }
        HistoryCommandManager            HistoryManager             { get; }
        ModesCommandManager              ModesManager               { get; }
        ToolsCommandManager              ToolsManager               { get; }
		ImageCommandManager              ImageManager               { get; }
		LayersCommandManager             LayersManager              { get; }
        MaskCommandManager               MaskManager                { get; }
        GalleryCommandManager            GalleryCommandManager      { get; }

        PanelsVisibiltyCommandManager PanelsVisibilityManager { get; }
    }
}
