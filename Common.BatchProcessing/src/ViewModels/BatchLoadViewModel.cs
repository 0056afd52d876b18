/*
 * Backs the first batch screen: the image sets and the output folder. Add Images makes each chosen
 * photo a set of its own; Add Brackets makes the chosen exposures one set, and tells why when the
 * engine cannot merge them. Remove drops the selected set. The folder is chosen with the folder
 * dialog and kept only when the program may write there. Next goes on to the HDR properties once
 * there is a set; Cancel closes the batch and returns to where the user was.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Common.BatchProcessing.Models;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using MessageBox = System.Windows.MessageBox;

namespace Common.BatchProcessing.ViewModels
{
    public class BatchLoadViewModel : ObservableItem
    {
        private readonly BatchSettings _settings;
        private BatchImageSet _selectedSet;

        public BatchLoadViewModel(BatchSettings settings)
        {
            _settings = settings;
            AddImagesCommand = new DelegateCommand(AddImages);
            AddBracketsCommand = new DelegateCommand(AddBrackets);
            RemoveSetCommand = new DelegateCommand(() => Sets.Remove(SelectedSet), () => SelectedSet != null);
            BrowseFolderCommand = new DelegateCommand(BrowseFolder);
            NextCommand = new DelegateCommand(() => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.BatchProcessingHdrProperties),
                () => Sets.Count > 0);
            CancelCommand = new DelegateCommand(BatchProcessingModule.CloseBatch);
            Sets.CollectionChanged += (sender, args) => NextCommand.RaiseCanExecuteChanged();
        }

        public ObservableCollection<BatchImageSet> Sets => _settings.Sets;

        public BatchImageSet SelectedSet
        {
            get => _selectedSet;
            set
            {
                if (_selectedSet != value)
                {
                    _selectedSet = value;
                    RaisePropertyChanged(() => SelectedSet);
                    RemoveSetCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string OutputFolder => _settings.ExportParameters.ExportFileDirectoryPath;

        public DelegateCommand AddImagesCommand { get; }

        public DelegateCommand AddBracketsCommand { get; }

        public DelegateCommand RemoveSetCommand { get; }

        public DelegateCommand BrowseFolderCommand { get; }

        public DelegateCommand NextCommand { get; }

        public DelegateCommand CancelCommand { get; }

        private void AddImages()
        {
            var errors = ChooseImages().Select(path => _settings.AddSet(new[] { path })).Where(error => !string.IsNullOrEmpty(error)).ToList();
            ShowErrors(errors);
        }

        private void AddBrackets()
        {
            var paths = ChooseImages();
            if (paths.Length > 0)
            {
                ShowErrors(new[] { _settings.AddSet(paths) }.Where(error => !string.IsNullOrEmpty(error)).ToList());
            }
        }

        /// <summary>
        /// Empty when the dialog is cancelled.
        /// </summary>
        private static string[] ChooseImages()
        {
            using (var dialog = OpenFileDialogHelper.CreateMultiOpenFileDialog(
                       OpenFileDialogHelper.GetMultiExtensionsFilter("Images".Translate(), ImageFileTypes.GetAllPossibleImagesExtensions())))
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileNames : new string[0];
            }
        }

        private static void ShowErrors(List<string> errors)
        {
            if (errors.Count > 0)
            {
                MessageBox.Show(string.Join("\n", errors), "Batch Processing".Translate(), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void BrowseFolder()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = OutputFolder })
            {
                if (dialog.ShowDialog() == DialogResult.OK && _settings.ExportParameters.SetDirectory(dialog.SelectedPath))
                {
                    RaisePropertyChanged(() => OutputFolder);
                }
            }
        }
    }
}
