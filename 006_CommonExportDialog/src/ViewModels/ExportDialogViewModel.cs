/*
 * Backs the export dialog of one document: file name and folder, format, JPEG quality, colour
 * space, resize mode with its width and height, and sharpening. It starts from a copy of the saved
 * export settings (ParametersModel) and the document's default export path (ExportDialogModel), so
 * Cancel changes nothing. Export writes the choices into the parameters, asks before replacing an
 * existing file, closes the dialog and exports through ExportDialogModel.ExportImage, which saves
 * the parameters as the new settings. Colour space, resize and sharpening follow the edition's
 * export permissions; without them the export is sRGB, actual size and unsharpened.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Common.Core.Interfaces;
using Common.ExportDialog.Models;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Plugin;
using Prism.Commands;
using MessageBox = System.Windows.MessageBox;

namespace Common.ExportDialog.ViewModels
{
    public class ExportDialogViewModel : ObservableItem
    {
        private readonly IImageDocument _document;
        private readonly ExportDialogModel _model;
        private readonly ExportParameters _parameters;
        private string _fileName;

        public ExportDialogViewModel(IImageDocument document)
        {
            _document = document;
            _model = new ExportDialogModel(document);

            var imageSize = _model.GetImageSize();
            _parameters = new ParametersModel(imageSize).GetDefaultParameters().Clone();
            _parameters.ExportFilePath = _model.GetFilePath();
            _fileName = _parameters.ExportFileName;

            // The exporter writes JPEG, PNG, TIFF and Photoshop files; it has no writer for
            // JPEG-2000 or PDF, so those are not offered.
            FileFormatItems = new ObservableCollection<KeyValuePair<FileFormats, string>>(
                DataModelsToObservables.GetFileFormats().Where(x => x.Key != FileFormats.JPEG_2000 && x.Key != FileFormats.PDF));
            if (FileFormatItems.All(x => x.Key != _parameters.FileFormat))
            {
                _parameters.FileFormat = FileFormats.JPEG;
            }

            ColorSpaceItems = DataModelsToObservables.GetColorSpaces();
            ResizeTypeItems = DataModelsToObservables.GetResizeTypes();
            SharpenTypeItems = DataModelsToObservables.GetSharpenTypes();

            IsColorSpaceEnabled = ApplicationHelper.Instance.IsEnabled(PermissionEnum.ExportNotOnlysRGB);
            IsResizeEnabled = ApplicationHelper.Instance.IsEnabled(PermissionEnum.ResizeOnExport);
            IsSharpenEnabled = ApplicationHelper.Instance.IsEnabled(PermissionEnum.SharpenOnExport);

            if (!IsColorSpaceEnabled)
            {
                _parameters.ColorSpace = ColorSpaces.sRGB;
            }

            if (!IsResizeEnabled)
            {
                _parameters.ResizeType = ResizeTypes.ActualSize;
            }

            if (!IsSharpenEnabled)
            {
                _parameters.SharpenType = SharpenTypes.None;
            }

            // Actual size first gives the fields the image's own size, which the edge modes then
            // keep until the user types another one.
            Resize = new ResizeParametersViewModel(imageSize.Width, imageSize.Height);
            Resize.SetResize(ResizeTypes.ActualSize);
            Resize.SetResize(_parameters.ResizeType);

            BrowseFolderCommand = new DelegateCommand(BrowseFolder);
            ExportCommand = new DelegateCommand<Window>(Export, window => !string.IsNullOrWhiteSpace(FileName));
        }

        public ObservableCollection<KeyValuePair<FileFormats, string>> FileFormatItems { get; }

        public ObservableCollection<KeyValuePair<ColorSpaces, string>> ColorSpaceItems { get; }

        public ObservableCollection<KeyValuePair<ResizeTypes, string>> ResizeTypeItems { get; }

        public ObservableCollection<KeyValuePair<SharpenTypes, string>> SharpenTypeItems { get; }

        public ResizeParametersViewModel Resize { get; }

        public bool IsColorSpaceEnabled { get; }

        public bool IsResizeEnabled { get; }

        public bool IsSharpenEnabled { get; }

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

        public FileFormats FileFormat
        {
            get => _parameters.FileFormat;
            set
            {
                if (_parameters.FileFormat != value)
                {
                    _parameters.FileFormat = value;
                    RaisePropertyChanged(() => FileFormat);
                    RaisePropertyChanged(() => IsQualityVisible);
                }
            }
        }

        /// <summary>
        /// Only JPEG files have a quality among the formats offered.
        /// </summary>
        public bool IsQualityVisible => FileFormat == FileFormats.JPEG;

        public double Quality
        {
            get => _parameters.Quality;
            set
            {
                if (_parameters.Quality != value)
                {
                    _parameters.Quality = value;
                    RaisePropertyChanged(() => Quality);
                }
            }
        }

        public ColorSpaces ColorSpace
        {
            get => _parameters.ColorSpace;
            set
            {
                if (_parameters.ColorSpace != value)
                {
                    _parameters.ColorSpace = value;
                    RaisePropertyChanged(() => ColorSpace);
                }
            }
        }

        public ResizeTypes ResizeType
        {
            get => _parameters.ResizeType;
            set
            {
                if (_parameters.ResizeType != value)
                {
                    _parameters.ResizeType = value;
                    Resize.SetResize(value);
                    RaisePropertyChanged(() => ResizeType);
                }
            }
        }

        public SharpenTypes SharpenType
        {
            get => _parameters.SharpenType;
            set
            {
                if (_parameters.SharpenType != value)
                {
                    _parameters.SharpenType = value;
                    RaisePropertyChanged(() => SharpenType);
                }
            }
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
