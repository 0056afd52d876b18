/*
 * Container contract over the same manager types as the instance container, with property names
 * ending in Commands; it adds PresetsCommands and has no gallery manager.
 */
using Common.Infrastructure.Mediators.Abstract;

namespace Common.Infrastructure.Mediators
{
    public interface ICommonCommandMediatorContainer
    {
        /// <summary>
        /// The types match the instance container's getters, so one implementation can return the
        /// same manager objects through both interfaces.
        /// </summary>
        BatchCommandManager          BatchCommands         { get; }
        ContentCommandManager        ContentCommands       { get; }
        FilesCommandManager          FilesCommands         { get; }
        HistoryCommandManager        HistoryCommands       { get; }
        ModesCommandManager          ModesCommands         { get; }
        ToolsCommandManager          ToolsCommands         { get; }
		LayersCommandManager         LayersCommands        { get; }
        MaskCommandManager           MaskCommands          { get; }
        ImageCommandManager          ImageCommands         { get; }
        PanelsVisibiltyCommandManager PanelsVisibilityCommands { get; }
        PresetsCommandManager        PresetsCommands       { get; }
    }
}
