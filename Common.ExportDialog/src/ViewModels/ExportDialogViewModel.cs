/*
 * Backs the export dialog of one document: file name and folder, format, JPEG quality, colour
 * space, resize mode with its width and height, and sharpening. It starts from a copy of the saved
 * export settings (ParametersModel) and the document's default export path (ExportDialogModel), so
 * Cancel changes nothing. Export writes the choices into the parameters, asks before replacing an
 * existing file, closes the dialog and exports through ExportDialogModel.ExportImage, which saves
 * the parameters as the new settings. The format, quality, colour space, resize mode and
 * sharpening, held to the edition's export permissions, are ExportParametersViewModel's.
 */
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Common.Core.Interfaces;
using Common.ExportDialog.Models;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Localizer.Helpers;
using Common.Plugin;
using Prism.Commands;
using MessageBox = System.Windows.MessageBox;

namespace Common.ExportDialog.ViewModels
{
    public class ExportDialogViewModel : ExportParametersViewModel
    {
        private readonly IImageDocument _document;
        private readonly ExportDialogModel _model;
        private string _fileName;

        public ExportDialogViewModel(IImageDocument document) : this(document, new ExportDialogModel(document))
        {
        }

        private ExportDialogViewModel(IImageDocument document, ExportDialogModel model)
            : base(new ParametersModel(model.GetImageSize()).GetDefaultParameters().Clone())
        {
            _document = document;
            _model = model;

            var imageSize = _model.GetImageSize();
            _parameters.ExportFilePath = _model.GetFilePath();
            _fileName = _parameters.ExportFileName;

            // Actual size first gives the fields the image's own size, which the edge modes then
            // keep until the user types another one.
            Resize = new ResizeParametersViewModel(imageSize.Width, imageSize.Height);
            Resize.SetResize(ResizeTypes.ActualSize);
            Resize.SetResize(_parameters.ResizeType);

            BrowseFolderCommand = new DelegateCommand(BrowseFolder);
            ExportCommand = new DelegateCommand<Window>(Export, window => !string.IsNullOrWhiteSpace(FileName));
        }

        public ResizeParametersViewModel Resize { get; }

        public DelegateCommand BrowseFolderCommand { get; }

        /// <summary>
        /// Takes the dialog window, which it closes before the export starts.
        /// </summary>
        public DelegateCommand<Window> ExportCommand { get; }

        /// <summary>
        /// The name without its extension; the format adds the extension.
        /// </summary>
        public string FileName
        {
            get => _fileName;
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged(() => FileName);
                    ExportCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Folder => _parameters.ExportFileDirectoryPath;

        protected override void OnResizeTypeChanged()
        {
            Resize.SetResize(ResizeType);
        }

        private void BrowseFolder()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = Folder })
            {
                // A folder the program may not write to keeps the previous one.
                if (dialog.ShowDialog() == DialogResult.OK && _parameters.SetDirectory(dialog.SelectedPath))
                {
                    RaisePropertyChanged(() => Folder);
                }
            }
        }

        private async void Export(Window window)
        {
            // The path setter drops an image extension typed with the name, so "beach.jpg" in PNG
            // format becomes beach.png.
            _parameters.ExportFilePath = Path.Combine(Folder, FileName);
            _parameters.Width = Resize.Width;
            _parameters.Height = Resize.Height;
            _parameters.FilePathOriginalMiddle = _document.ImagePath;

            if (File.Exists(_parameters.ExportFilePath)
                && MessageBox.Show(window, string.Format("{0} already exists. Do you want to replace it?".Translate(), Path.GetFileName(_parameters.ExportFilePath)),
                    window.Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                return;
            }

            window.DialogResult = true;

            await _model.ExportImage(_parameters, PluginManager.Instance.IsPluginMode);
        }
    }
}
