/*
 * The commands the layers panel's menus and layer rows share, over one layer-menu model. Adding an
 * adjustment layer needs no argument; adding an image layer first asks for the file, and a RAW
 * file this edition cannot open shows the upgrade notice instead. The blend mode and image mapping
 * commands take what a menu entry passes (the entry itself, or its parameter object), find the
 * layer and the mode in it and ask the model to apply or preview that mode; a locked layer keeps
 * its blend mode. Each command object is made on first use and then reused.
 */
using System.Windows.Forms;
using Aurora.Layers.Models;
using Aurora.Layers.ViewModels;
using Aurora.UpgradeDialog;
using Common.Infrastructure.Common;
using Prism.Commands;

namespace Aurora.Layers.Commands
{
    public class LayersMenuCommands
    {
        private readonly LayerMenuCommandsModel _model;
        private readonly LayersMenuCommandUtilites _commandUtilites = new LayersMenuCommandUtilites();
        private DelegateCommand<object> _addAdjustmentLayerCommand;
        private DelegateCommand<object> _addImageLayerCommand;
        private DelegateCommand<object> _setBlendModeCommand;
        private DelegateCommand<object> _previewBlendModeCommand;
        private DelegateCommand<object> _setImageMappingCommand;

        public LayersMenuCommands(LayerMenuCommandsModel model)
        {
            _model = model;
        }

        public DelegateCommand<object> AddAdjustmentLayerCommand => _addAdjustmentLayerCommand ?? (_addAdjustmentLayerCommand = new DelegateCommand<object>(arg => _model.AddAdjustmentLayer()));

        public DelegateCommand<object> AddImageLayerCommand => _addImageLayerCommand ?? (_addImageLayerCommand = new DelegateCommand<object>(AddImageLayerCommandExecute));

        /// <summary>
        /// No menu offers it (the panel never builds its Duplicate Layer entry) and the layers
        /// service has no layer copy, so it stays unset.
        /// </summary>
        public DelegateCommand<object> DuplicateLayerCommand { get; }

        public DelegateCommand<object> SetBlendModeCommand => _setBlendModeCommand ?? (_setBlendModeCommand = new DelegateCommand<object>(arg => ApplyBlendMode(arg, false)));

        /// <summary>
        /// Shows the entry's blend mode on the layer while the pointer is over it;
        /// LayersMenuStaticCommands.ReturnToSelectedBlendModeCommand ends the preview.
        /// </summary>
        public DelegateCommand<object> PreviewBlendModeCommand => _previewBlendModeCommand ?? (_previewBlendModeCommand = new DelegateCommand<object>(arg => ApplyBlendMode(arg, true)));

        public DelegateCommand<object> SetImageMappingCommand => _setImageMappingCommand ?? (_setImageMappingCommand = new DelegateCommand<object>(SetImageMappingCommandExecute));

        public void RenameLayer(uint layerID, string name)
        {
            _model.SetLayerName(layerID, name);
        }

        private void AddImageLayerCommandExecute(object arg)
        {
            if (!_model.CanAddLayer())
            {
                return;
            }

            using (var dialog = OpenFileDialogHelper.CreateOpenFileDialog())
            {
                if (dialog.ShowDialog() != DialogResult.OK || Dialog.ShowRawIfNecessary(dialog.FileName))
                {
                    return;
                }

                _model.AddImageLayer(dialog.FileName);
            }
        }

        private void ApplyBlendMode(object arg, bool isPreview)
        {
            LayerViewModel layer = _commandUtilites.GetViewModelFromArg(arg);
            if (layer == null || layer.IsLocked)
            {
                return;
            }

            var blendMode = _commandUtilites.GetBlendModeFromArg(arg);
            if (isPreview)
            {
                _model.PreviewBlendMode(layer.Id, blendMode);
            }
            else
            {
                _model.SetBlendMode(layer.Id, blendMode);
            }
        }

        private void SetImageMappingCommandExecute(object arg)
        {
            LayerViewModel layer = _commandUtilites.GetViewModelFromArg(arg);
            if (layer == null)
            {
                return;
            }

            _model.SetImageMappingMode(layer.Id, _commandUtilites.GetImageMappingModeFromArg(arg));
        }
    }
}
