/*
 * One row of the layers panel: a layer's ID, name, opacity in percent, blend mode, visibility,
 * kind, image mapping and mask picture, taken from the layer when the row is made and then kept
 * up to date by LayersViewModel from the model's events. The background row is locked: it cannot
 * be hidden, deleted, renamed, moved or given another blend mode. A row renames its layer in
 * place and has its own image mapping menu, whose check mark UpdateSelectionImageMapping puts on
 * the entry of ImageMapping.
 */
using System.Windows.Media.Imaging;
using Aurora.Layers.Commands;
using Aurora.Layers.DataModels;
using Aurora.Layers.Helpers;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Common.MVVM.DataModels;
using MiplWrapper;
using Prism.Commands;

namespace Aurora.Layers.ViewModels
{
    public class LayerViewModel : ObservableItem
    {
        private readonly LayersMenuCommands _layersMenuCommands;
        private string _name;
        private int _opacity;
        private BlendModeEnum _blendMode;
        private LayerEnabledEnum _layerEnabled;
        private ImageMappingModes _imageMapping;
        private BitmapSource _imageMask;
        private bool _isEditing;
        private DelegateCommand<string> _changeNameCommand;

        public LayerViewModel(ILayer layer, LayersMenuCommands layersMenuCommands, bool isBackground)
        {
            _layersMenuCommands = layersMenuCommands;
            Id = layer.ID;
            IsBackground = isBackground;
            LayerType = layer.LayerType;
            _name = layer.Name;
            // The nearest percent, as LayersViewModel does with the model's fractions.
            _opacity = (int)System.Math.Round(layer.Opacity * 100);
            _blendMode = layer.BlendMode;
            _layerEnabled = layer.LayerEnabled;
            _imageMapping = layer.ImageMappingMode;
            _imageMask = layer.ImageMask;
            ImageMappingMenuItems = LayersMenuHelper.CreateImageMappingMenuItem(this).Children;
            UpdateSelectionImageMapping();
        }

        public uint Id { get; }

        public bool IsBackground { get; }

        public bool IsLocked => IsBackground;

        public LayerTypeEnum LayerType { get; }

        /// <summary>
        /// Entries of the row's image mapping menu.
        /// </summary>
        public CommonMenuItem[] ImageMappingMenuItems { get; }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// 0 to 100; the opacity slider writes it and LayersViewModel sends it to the model.
        /// </summary>
        public int Opacity
        {
            get => _opacity;
            set
            {
                _opacity = value;
                RaisePropertyChanged(() => Opacity);
            }
        }

        public BlendModeEnum BlendMode
        {
            get => _blendMode;
            set
            {
                _blendMode = value;
                RaisePropertyChanged(() => BlendMode);
            }
        }

        public LayerEnabledEnum LayerEnabled
        {
            get => _layerEnabled;
            set
            {
                _layerEnabled = value;
                RaisePropertyChanged(() => LayerEnabled);
            }
        }

        public ImageMappingModes ImageMapping
        {
            get => _imageMapping;
            set
            {
                _imageMapping = value;
                RaisePropertyChanged(() => ImageMapping);
            }
        }

        public BitmapSource ImageMask
        {
            get => _imageMask;
            set
            {
                _imageMask = value;
                RaisePropertyChanged(() => ImageMask);
            }
        }

        /// <summary>
        /// True while the name is shown as an edit box; the Rename Layer command sets it.
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                _isEditing = value;
                RaisePropertyChanged(() => IsEditing);
            }
        }

        /// <summary>
        /// Takes the edited name. A blank or unchanged name, or a locked layer, renames nothing.
        /// </summary>
        public DelegateCommand<string> ChangeNameCommand => _changeNameCommand ?? (_changeNameCommand = new DelegateCommand<string>(ChangeNameCommandExecute));

        public void SetBlendMode(BlendModeEnum blendMode)
        {
            _layersMenuCommands.SetBlendModeCommand.Execute(new MenuItemBlendModeCommandParameters(this, blendMode));
        }

        public void UpdateSelectionImageMapping()
        {
            foreach (var item in ImageMappingMenuItems)
            {
                item.IsChecked = ((MenuItemImageMappingCommandParameter)item.ItemData).Mode == ImageMapping;
            }
        }

        private void ChangeNameCommandExecute(string name)
        {
            if (IsLocked || string.IsNullOrWhiteSpace(name) || name == Name)
            {
                return;
            }

            _layersMenuCommands.RenameLayer(Id, name);
            Name = name;
        }
    }
}
