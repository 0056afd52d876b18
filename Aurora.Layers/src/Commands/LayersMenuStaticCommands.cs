/*
 * Exposes the layers context-menu actions as shared Prism commands. Each one resolves the clicked
 * layer from the command parameter and forwards the request to a single layer-menu model. The
 * static constructor takes that model from LayersMenuHelper and builds the argument-unwrapping
 * helper before any command can run, so every command works against the same model instance. Each
 * command object is created on first access and then reused. Rename, delete and enable changes do
 * nothing when no layer is found or the layer is locked.
 */
using Aurora.Layers.Helpers;
using Aurora.Layers.Models;
using Aurora.Layers.ViewModels;
using Prism.Commands;

namespace Aurora.Layers.Commands
{
    /// <summary>
    /// All static commands that can be triggered from layers context menu.
    /// </summary>
    public class LayersMenuStaticCommands
    {
        #region Private Fields

        /// <summary>
        /// Shared by all commands; assigned once in Init.
        /// </summary>
        private static LayerMenuCommandsModel _model;
        private static LayersMenuCommandUtilites _commandUtilites;
        private static DelegateCommand<object> _returnToSelectedBlendModeCommand;
        private static DelegateCommand<object> _renameLayerCommand;
        private static DelegateCommand<object> _removeLayerCommand;
        private static DelegateCommand<object> _changeCurrentLayerEnabledCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Opens layer rename dialog.
        /// Should be triggered only from context menu.
        /// </summary>
        public static DelegateCommand<object> RenameLayerCommand => _renameLayerCommand ?? (_renameLayerCommand = new DelegateCommand<object>(RenameLayerCommandExecute));

        /// <inheritdoc cref="ReturnToSelectedBlendModeCommandExecute" />
        public static DelegateCommand<object> ReturnToSelectedBlendModeCommand => _returnToSelectedBlendModeCommand ?? (_returnToSelectedBlendModeCommand = new DelegateCommand<object>(ReturnToSelectedBlendModeCommandExecute));

        /// <inheritdoc cref="RemoveLayerCommandExecute" />
        public static DelegateCommand<object> DeleteLayerCommand => _removeLayerCommand ?? (_removeLayerCommand = new DelegateCommand<object>(RemoveLayerCommandExecute));

        /// <inheritdoc cref="ChangeCurrentLayerEnabledCommandExecute" />
        public static DelegateCommand<object> ChangeLayerEnabledCommand => _changeCurrentLayerEnabledCommand ?? (_changeCurrentLayerEnabledCommand = new DelegateCommand<object>(ChangeCurrentLayerEnabledCommandExecute));

        #endregion

        /// <summary>
        /// Runs before the first static member is used, so no handler can see _model or
        /// _commandUtilites unset.
        /// </summary>
        static LayersMenuStaticCommands()
        {
            Init(LayersMenuHelper.LayerMenuCommandsModel);
        }

        private static void Init(LayerMenuCommandsModel model)
        {
            _model = model;
            _commandUtilites = new LayersMenuCommandUtilites();
        }

        /// <summary>
        /// <inheritdoc cref="RenameLayerCommand" />
        /// </summary>
        private static void RenameLayerCommandExecute(object arg)
        {
            // The is-pattern rejects a null result, so an unrecognised parameter ends the command
            // here.
            if (!(_commandUtilites.GetViewModelFromArg(arg) is LayerViewModel viewModel))
            {
                return;
            }

            if (viewModel.IsLocked)
            {
                return;
            }

            // Renaming only sets the view model's IsEditing flag; this command makes no change
            // through the model.
            viewModel.IsEditing = true;
        }

        /// <summary>
        /// Intended to revert blend mode, after user who going to change it previewed some options and changed his mind.
        /// </summary>
        private static void ReturnToSelectedBlendModeCommandExecute(object arg)
        {
            // Uses GetLayerViewModel rather than GetViewModelFromArg, so a parameter object passed
            // directly resolves to null and the command does nothing; IsLocked is not consulted
            // here.
            LayerViewModel viewModel = _commandUtilites.GetLayerViewModel(arg);
            if (viewModel == null)
            {
                return;
            }

            // The view model's current BlendMode is sent, together with the layer Id, as the mode
            // to restore.
            _model.ReturnBlendModeAfterPreview(viewModel.Id, viewModel.BlendMode);
        }

        /// <summary>
        /// <inheritdoc cref="DeleteLayerCommand" />
        /// </summary>
        private static void RemoveLayerCommandExecute(object arg)
        {
            if (!(_commandUtilites.GetViewModelFromArg(arg) is LayerViewModel viewModel))
            {
                return;
            }

            if (viewModel.IsLocked)
            {
                return;
            }

            _model.RemoveLayer(viewModel.Id);
        }

        /// <summary>
        /// <inheritdoc cref="ChangeLayerEnabledCommand" />
        /// </summary>
        private static void ChangeCurrentLayerEnabledCommandExecute(object arg)
        {
            if (!(_commandUtilites.GetViewModelFromArg(arg) is LayerViewModel viewModel))
            {
                return;
            }

            if (viewModel.IsLocked)
            {
                return;
            }

            // Only the Id is passed, so the model decides the new enabled state itself.
            _model.ChangeLayerEnabled(viewModel.Id);
        }
    }
}
