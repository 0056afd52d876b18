using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Aurora.Core.Documents;
using Common.Infrastructure.Enums;
using MiplWrapper;
using Xunit;

namespace Tests
{
    /// <summary>
    /// AuroraImageDocument does not load under Mono (its managers hold Layer, ImageVary and
    /// Processing), and neither does the container, which makes one at once; the deserializer's
    /// LoadImage names MessageBox. What runs is the engine side of a document's loading, the merge
    /// of its exposures, and the mask identifier rule of its saving and opening.
    /// </summary>
    public class AuroraDocumentTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public AuroraDocumentTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string WriteImage(string name, int width, int height, Color color)
        {
            var path = Path.Combine(_folder, name);
            using (var bitmap = new Bitmap(width, height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(color);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        private static Color PixelOf(MiplImageData data)
        {
            var pixel = data.GetPixels(new Rectangle(0, 0, 1, 1)).GetEnumerator();
            pixel.MoveNext();
            return Color.FromArgb(pixel.Current.R, pixel.Current.G, pixel.Current.B);
        }

        [Fact]
        public void ThreeExposuresMergeIntoAnImageNamedAfterTheMiddleOneWhichIsAlsoTheOriginal()
        {
            var paths = new List<KeyValuePair<string, float>>
            {
                new KeyValuePair<string, float>(WriteImage("dark.png", 8, 6, Color.Black), -2),
                new KeyValuePair<string, float>(WriteImage("normal.png", 8, 6, Color.Gray), 0),
                new KeyValuePair<string, float>(WriteImage("bright.png", 8, 6, Color.White), 2)
            };
            var phases = new List<int>();
            var loader = new HdrImageLoader();

            loader.LoadImage(paths, new HDRSettingWrapper(), phases.Add);

            Assert.Equal(new Size(8, 6), loader.Image.GetSize());
            Assert.Equal(Color.Gray.ToArgb(), PixelOf(loader.MiddleImage).ToArgb());
            var info = loader.CreateImageInfo(null);
            Assert.Equal("normal.png", info.FileName);
            Assert.Equal(new Size(8, 6), info.ImageSize);
            Assert.Equal(3, info.OriginalImagesCount);
            Assert.Equal(new[] { 0, 100 }, phases);
        }

        [Fact]
        public void AReopenedProjectsMergeOfCacheCopiesIsNamedAfterTheOriginalFile()
        {
            var copy = WriteImage("3f2a9c.png", 4, 3, Color.Gray);
            var loader = new HdrImageLoader();

            loader.LoadImage(new List<KeyValuePair<string, float>> { new KeyValuePair<string, float>(copy, 0) }, new HDRSettingWrapper(), null);

            var brackets = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(Path.Combine("shots", "beach.jpg"), "3f2a9c.png") };
            Assert.Equal("beach.jpg", loader.CreateImageInfo(brackets).FileName);
        }

        [Fact]
        public void AnExposureTheEngineCannotReadGivesNoImageRatherThanAnError()
        {
            var unreadable = Path.Combine(_folder, "broken.png");
            File.WriteAllText(unreadable, "not an image");
            var loader = new HdrImageLoader();

            loader.LoadImage(new List<KeyValuePair<string, float>> { new KeyValuePair<string, float>(unreadable, 0) }, new HDRSettingWrapper(), null);

            Assert.Null(loader.Image);
        }

        [Fact]
        public void AModernMaskIsSavedUnderTheOldMaskIdentifierAndReadBackAsAModernMask()
        {
            var identifier = new AuroraSerializeSpecific(null).SerializeFilterIdentifier(Filters.SceModernMask);

            Assert.Equal(new AuroraSerializeSpecific(null).SerializeFilterIdentifier(Filters.SceMask), identifier);
            Assert.Equal(Filters.SceModernMask, new AuroraDeserializeSpecific().DeserializeFilterIdentifier(identifier));
        }
    }
}
