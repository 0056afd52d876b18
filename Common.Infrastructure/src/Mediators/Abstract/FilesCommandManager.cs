/*
 * Supplies the file-menu command relays, each created on first read and then cached, so a relay
 * always exists before any code assigns its action. The six main commands are plain mediators that
 * subclasses may override or replace through protected setters. The two folder commands default to
 * their own model types instead.
 */
using Common.Infrastructure.Mediators.Base;
using Common.Infrastructure.Models.File;

namespace Common.Infrastructure.Mediators.Abstract
{
    public class FilesCommandManager
    {
        #region Fields

        private CommandMediator _openWorkspacesFolder;
        private CommandMediator _openPresetsFolder;

        private CommandMediator _export;
        private CommandMediator _open;
        private CommandMediator _print;
        private CommandMediator _save;
        private CommandMediator _saveAsync;
        private CommandMediator _close;

        #endregion

        #region Properties

        public virtual CommandMediator Export
        {
            // Caching on first read keeps one object per command, so the action assigned to it is
            // the one that later Execute calls run.
            get => _export ?? (_export = new CommandMediator());
            protected set => _export = value;
        }

        public virtual CommandMediator Open
        {
            get => _open ?? (_open = new CommandMediator());
            protected set => _open = value;
        }

        public virtual CommandMediator Print
        {
            get => _print ?? (_print = new CommandMediator());
            protected set => _print = value;
        }

        public virtual CommandMediator Save
        {
            get => _save ?? (_save = new CommandMediator());
            protected set => _save = value;
        }

        public virtual CommandMediator SaveAsync
        {
            get => _saveAsync ?? (_saveAsync = new CommandMediator());
            protected set => _saveAsync = value;
        }

        public virtual CommandMediator Close
        {
            get => _close ?? (_close = new CommandMediator());
            protected set => _close = value;
        }

        public CommandMediator OpenWorkspacesFolder
        {
            // Defaults to an OpenWorkspacesFolderModel, which is a CommandMediator subtype. Unlike
            // the commands above, this property is not virtual.
            get => _openWorkspacesFolder ?? (_openWorkspacesFolder = new OpenWorkspacesFolderModel());
            protected set => _openWorkspacesFolder = value;
        }

        public CommandMediator OpenPresetsFolder
        {
            // Follows the same pattern, with an OpenPresetsFolderModel as the default.
            get => _openPresetsFolder ?? (_openPresetsFolder = new OpenPresetsFolderModel());
            protected set => _openPresetsFolder = value;
        }
        #endregion
    }
}
