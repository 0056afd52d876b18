/*
 * The program's one set of command managers, registered with CommandMediatorContainer at start.
 * It answers as both container contracts and returns the same manager objects every time, so the
 * code that runs a relay and the code that handles it meet on one object. Each manager is made on
 * its first read, like the relays inside the managers.
 */
using Aurora.Core.Logics.Modes;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;

namespace Aurora.Core.Logics.Mediators
{
    /// <summary>
    /// Both interfaces are met by one set of backing fields, so a manager read through either
    /// contract is the same object.
    /// </summary>
    public class AuroraCommandMediatorContainer : ICommonCommandMediatorContainer, ICommandMediatorContainerInstance
    {
        /// <summary>
        /// Twelve fields, one per lazy property below, typed as the abstract managers and null
        /// until the matching property is first read.
        /// </summary>
        private BatchCommandManager _batchCommands;
        private ContentCommandManager _contentCommands;
        private FilesCommandManager _filesCommands;
        private HistoryCommandManager _historyCommands;
        private ModesCommandManager _modesCommands;
        private ToolsCommandManager _toolsCommands;
        private LayersCommandManager _layersCommands;
        private MaskCommandManager _maskCommands;
        private ImageCommandManager _imageCommands;
        private PanelsVisibiltyCommandManager _panelsVisibilityCommands;
        private PresetsCommandManager _presetsCommands;
        private GalleryCommandManager _galleryCommandManager;

        /// <summary>
        /// The ?? expression builds the manager only while the field is still null and stores it,
        /// so the first read creates it and every later read returns the stored object.
        /// </summary>
        public BatchCommandManager BatchCommands => _batchCommands ?? (_batchCommands = new AuroraBatchCommandManager());
        public ContentCommandManager ContentCommands => _contentCommands ?? (_contentCommands = new AuroraContentCommandManager());
        public FilesCommandManager FilesCommands => _filesCommands ?? (_filesCommands = new AuroraFilesCommandManager());
        public HistoryCommandManager HistoryCommands => _historyCommands ?? (_historyCommands = new AuroraHistoryCommandManager());
        public ModesCommandManager ModesCommands => _modesCommands ?? (_modesCommands = new AuroraModesCommandManager());
        public ToolsCommandManager ToolsCommands => _toolsCommands ?? (_toolsCommands = new AuroraToolsCommandManager());
        public LayersCommandManager LayersCommands => _layersCommands ?? (_layersCommands = new AuroraLayersCommandManager());
        public MaskCommandManager MaskCommands => _maskCommands ?? (_maskCommands = new AuroraMaskCommandManager());
        public ImageCommandManager ImageCommands => _imageCommands ?? (_imageCommands = new AuroraImageCommandManager());
        public PanelsVisibiltyCommandManager PanelsVisibilityCommands => _panelsVisibilityCommands ?? (_panelsVisibilityCommands = new AuroraPanelsVisibilityCommandManager());
        /// <summary>
        /// The presets and gallery managers are reachable only through these properties; the
        /// forwarding group below has no members for them.
        /// </summary>
        public PresetsCommandManager PresetsCommands => _presetsCommands ?? (_presetsCommands = new AuroraPresetsCommandManager());
        public GalleryCommandManager GalleryCommandManager => _galleryCommandManager ?? (_galleryCommandManager = new AuroraGalleryCommandManager());

        /// <summary>
        /// These forwarding properties read through the lazy properties above rather than the
        /// fields, so reading BatchManager first still creates the manager and fills
        /// _batchCommands.
        /// </summary>
        public BatchCommandManager BatchManager => BatchCommands;
        public ContentCommandManager ContentManager => ContentCommands;
        public FilesCommandManager FilesManager => FilesCommands;
        public HistoryCommandManager HistoryManager => HistoryCommands;
        public ModesCommandManager ModesManager => ModesCommands;
        public ToolsCommandManager ToolsManager => ToolsCommands;
        public ImageCommandManager ImageManager => ImageCommands;
        public LayersCommandManager LayersManager => LayersCommands;
        public MaskCommandManager MaskManager => MaskCommands;
        public PanelsVisibiltyCommandManager PanelsVisibilityManager => PanelsVisibilityCommands;
    }
}
