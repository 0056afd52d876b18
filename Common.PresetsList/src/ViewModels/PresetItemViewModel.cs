/*
 * Wraps one PresetItemModel for the list: it mirrors the model's name, picture and favourite flag,
 * keeps its own Amount and turns user actions into model calls. Delete and rename ask through
 * modal dialogs and touch the model only on a true result, and export asks for a path through a
 * Windows Forms save dialog. User presets also get a context menu built from these commands.
 * Picture changes reach the UI through the model's ImageSourceChanged event.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Core.Containers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Common.PresetsList.Models;
using Prism.Commands;
using Common.Core.Services;
using Common.Core;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.PresetsList.Views;

namespace Common.PresetsList.ViewModels
{
    public class PresetItemViewModel : ObservableItem
    {
        private int _amount;
        private readonly PresetsService _presetsService;
        private ObservableCollection<CommonMenuItem> _popupMenuLayerSettings;

        public PresetItemViewModel(PresetItemModel model, PresetsService presetService)
        {
            // Both arguments are required, and Model must be assigned before Amount and the menu
            // are set up, since both read it.
            _presetsService = presetService ?? throw new ArgumentNullException(nameof(presetService));
            Model = model ?? throw new ArgumentNullException(nameof(model));
            Model.ImageSourceChanged += OnImageSourceChanged;
            // Copies the model's strength once; later model-side changes are not read back into
            // Amount.
            Amount = Model.Amount;
            InitPresetMenuModel();
        }

        public bool IsUserPreset => Model.IsUserPreset;

        public ImageSource PictureSource => Model.PictureSource;

        public PresetItemModel Model { get; }

        public ObservableCollection<CommonMenuItem> PopupMenuLayerSettings
        {
            get
            {
                return _popupMenuLayerSettings;
            }
            set
            {
                _popupMenuLayerSettings = value;
                RaisePropertyChanged(() => PopupMenuLayerSettings);
            }
        }

        public string Name
        {
            get { return Model.Name; }
            // Sets the model's name directly without a rename call; RenameCommandExecute goes
            // through Model.RenamePreset instead.
            set
            {
                Model.Name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public int Amount
        {
            get => _amount;
            set
            {
                // Equal values are skipped, so an initial Amount of 0 raises no change.
                if (value != _amount)
                {
                    _amount = value;
                    RaisePropertyChanged(() => Amount);
                }
            }
        }

        public bool IsFavorite
        {
            get => Model.IsFavorite;
            // Writes go through Model.FavoriteChanged, and this class raises no change notice for
            // them.
            set => Model.FavoriteChanged(value);
        }

        private DelegateCommand _amountChangedCommand;
        private DelegateCommand _previewAmountChangedCommand;
        private DelegateCommand _updateWithCurrentSettingsCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _renameCommand;
        private DelegateCommand _showInFolderCommand;
        private DelegateCommand _exportCommand;
        public DelegateCommand AmountChangedCommand =>
            _amountChangedCommand ?? (_amountChangedCommand = new DelegateCommand(AmountChangedCommandExecute));

        public DelegateCommand PreviewAmountChangedCommand =>
            _previewAmountChangedCommand ?? (_previewAmountChangedCommand = new DelegateCommand(PreviewAmountChangedCommandExecute));

        public DelegateCommand UpdateWithCurrentSettingsCommand =>
            _updateWithCurrentSettingsCommand ?? (_updateWithCurrentSettingsCommand = new DelegateCommand(UpdateWithCurrentSettingsCommandExecute));

        public DelegateCommand DeleteCommand =>
            _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteCommandExecute));

        public DelegateCommand RenameCommand =>
            _renameCommand ?? (_renameCommand = new DelegateCommand(RenameCommandExecute));

        public DelegateCommand ShowInfolderCommand =>
            _showInFolderCommand ?? (_showInFolderCommand = new DelegateCommand(ShowInfolderCommandExecute));

        public DelegateCommand ExportCommand =>
            _exportCommand ?? (_exportCommand = new DelegateCommand(ExportCommandExecute));

        public void DeleteCommandExecute()
        {
            var deleteLook = new DeleteLookView(this);
            // True only when the dialog's delete command set the result; cancelling or closing the
            // window leaves the preset in place.
            var result = deleteLook.ShowView();

            if (result.HasValue && result.Value)
            {
                Model.DeletePreset();
            }
        }

        public void RenameCommandExecute()
        {
            // The dialog edits a separate view model seeded with the current name, so cancelling
            // leaves the preset untouched.
            var viewModel = new RenamePresetViewModel(_presetsService) { Name = Name };
            var window = new RenamePresetView { DataContext = viewModel };

            var result = window.ShowView();

            if (result.HasValue && result.Value)
            {
                Model.RenamePreset(viewModel.Name);
                // Raised here because RenamePreset changes the model, not this property.
                RaisePropertyChanged(() => Name);
            }
        }

        public void ShowInfolderCommandExecute()
        {
            Model.ShowInfolder();
        }

        public void ExportCommandExecute()
        {
            // AddExtension appends DefaultExt when the typed name has none, so 'mine' gets the
            // preset extension from settings added.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                Title = "Export preset",
                DefaultExt = AppStorages.AppSettings.GetPresetExtension(false),
                Filter = Model.PresetDialogFilter,
                AddExtension = true
            };

            var result = saveFileDialog.ShowDialog();
            // Any result other than OK, such as Cancel, ends the export with nothing copied.
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            Model.CopyPreset(saveFileDialog.FileName);
        }

        /// <summary>
        /// Entry point for setting strength from code; an unchanged value returns early, so the
        /// model gets no redundant SetAmount.
        /// </summary>
        public void AmountChanged(int amount)
        {
            if (Amount == amount)
            {
                return;
            }

            Amount = amount;
            Model.SetAmount(Amount);
        }

        private void InitPresetMenuModel()
        {
            // Built-in presets get no menu, which leaves PopupMenuLayerSettings null.
            if(!Model.IsUserPreset)
            {
                return;
            }
            // The field is assigned directly, so the Adds below notify through the collection
            // rather than through the property.
            _popupMenuLayerSettings = new ObservableCollection<CommonMenuItem>();
            PopupMenuLayerSettings.Add(new CommonMenuItem("Update with Current Settings".Translate(), UpdateWithCurrentSettingsCommand));
            PopupMenuLayerSettings.Add(new CommonMenuItem());
            PopupMenuLayerSettings.Add(new CommonMenuItem("Delete".Translate(), DeleteCommand));
            PopupMenuLayerSettings.Add(new CommonMenuItem("Rename".Translate(), RenameCommand));
            PopupMenuLayerSettings.Add(new CommonMenuItem("Show in Folder".Translate(), ShowInfolderCommand));
            PopupMenuLayerSettings.Add(new CommonMenuItem());
            PopupMenuLayerSettings.Add(new CommonMenuItem("Export".Translate(), ExportCommand));
        }

        private void AmountChangedCommandExecute()
        {
            // Both amount commands send the current Amount: the preview command calls
            // PreviewUpdateAmount and this one calls UpdateAmount.
            Model.UpdateAmount(Amount);
        }

        private void PreviewAmountChangedCommandExecute()
        {
            Model.PreviewUpdateAmount(Amount);
        }

        private void UpdateWithCurrentSettingsCommandExecute()
        {
            Model.UpdatePreset();
        }

        private void OnImageSourceChanged(object sender, EventArgs e)
        {
            // The model's event only reaches this wrapper, so PictureSource has to be raised again
            // for bindings.
            RaisePropertyChanged(() => PictureSource);
        }
    }
}
