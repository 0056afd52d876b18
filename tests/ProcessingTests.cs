using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.MiplModels;
using Common.Core.Models.Image;
using Common.Core.Processing.RenderSettings;
using MiplWrapper;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Processing does not load under Mono (its GetMaskThumbnail, from IProcessingExtended, returns
    /// a PresentationCore BitmapSource), so neither do ProcessingManager, the queues and the
    /// operations run on them. What runs is the export step Processing.ExportImage takes on the
    /// copy ExportManager makes: the export settings for the document's image, the copy's export
    /// image and the write to the file.
    /// </summary>
    public class ExportTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ExportTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Red on the left half, blue on the right.
        /// </summary>
        private static MiplImage HalvedImage(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.FillRectangle(Brushes.Red, 0, 0, width / 2, height);
                    graphics.FillRectangle(Brushes.Blue, width / 2, 0, width - width / 2, height);
                }
                bitmap.Save(stream, ImageFormat.Png);
                return new MiplImage(stream.ToArray().ToList());
            }
        }

        [Fact]
        public void ACopyOfTheProcessorExportsTheWholeImageToAFileOfTheSizeAskedFor()
        {
            var storage = new ImageStorage { ImageState = new ImageState() };
            storage.SetImageInfo(new ImageInfo { ImageSize = new Size(40, 30) });
            var main = new ProcessorWrapper();
            main.AddImageLayer(HalvedImage(40, 30), 1);
            var copy = new ProcessorWrapper(main.GetCopyImageProcessor());

            var settings = new ExportSettingsHelper().CreateRenderSettingForExport(storage, new Size(20, 15));
            var file = Path.Combine(_folder, "export.png");
            new CommonWrapper().WriteImageToFile(copy.GetExportImage(settings.ImageProcessorSettings),
                new MiplExportParameters { Ext = ExportFileTypeEnum.PNG, FileName = file });

            using (var written = new Bitmap(file))
            {
                Assert.Equal(new Size(20, 15), written.Size);
                Assert.Equal(Color.Red.ToArgb(), written.GetPixel(2, 7).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), written.GetPixel(17, 7).ToArgb());
            }
        }
    }
}
