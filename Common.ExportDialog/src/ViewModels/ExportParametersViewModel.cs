/*
 * The export choices over one ExportParameters, which each setter writes at once: format, JPEG
 * quality, colour space, resize mode and sharpening, with their option lists. Only the formats
 * the exporter writes are offered. Colour space, resize and sharpening follow the edition's export
 * permissions; without them the export is sRGB, actual size and unsharpened. The export dialog and
 * the batch's export settings build on it, each with its own sizes for the resize mode.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;

namespace Common.ExportDialog.ViewModels
{
    public abstract class ExportParametersViewModel : ObservableItem
    {
        protected readonly ExportParameters _parameters;

        protected ExportParametersViewModel(ExportParameters parameters)
        {
            _parameters = parameters;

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
        }

        public ObservableCollection<KeyValuePair<FileFormats, string>> FileFormatItems { get; }

        public ObservableCollection<KeyValuePair<ColorSpaces, string>> ColorSpaceItems { get; }

        public ObservableCollection<KeyValuePair<ResizeTypes, string>> ResizeTypeItems { get; }

        public ObservableCollection<KeyValuePair<SharpenTypes, string>> SharpenTypeItems { get; }

        public bool IsColorSpaceEnabled { get; }

        public bool IsResizeEnabled { get; }

        public bool IsSharpenEnabled { get; }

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
                    OnResizeTypeChanged();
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

        /// <summary>
        /// Runs when the resize mode has changed, before it is announced.
        /// </summary>
        protected abstract void OnResizeTypeChanged();
    }
}
