/*
 * Holds a resize view model built from an original size and turns its current width and height
 * into default export parameters. Both constructors create that view model at actual size, so
 * GetDefaultParameters passes the original size.
 */
using Common.ExportDialog.ViewModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using System.Drawing;

namespace Common.ExportDialog.Models
{
    public class ParametersModel
    {
        private ResizeParametersViewModel _resizeParameters;

        public ParametersModel(int originalWidth, int originalHeight)
        {
            Init(originalWidth, originalHeight);
        }

        public ParametersModel(Size originalSize)
        {
            Init(originalSize.Width, originalSize.Height);
        }

        public ExportParameters GetDefaultParameters()
        {
            return ExportParameters.GetDefaultParameters(
                new Size(_resizeParameters.Width, _resizeParameters.Height));
        }

        public FileFormats GetFileFormat(string path)
        {
            return default(FileFormats);
        }

        private void Init(int originalWidth, int originalHeight)
        {
            _resizeParameters = new ResizeParametersViewModel(originalWidth, originalHeight);
            _resizeParameters.SetResize(ResizeTypes.ActualSize);
        }
    }
}
