/*
 * Drives HdrImageLoader with exposure files written on the fly and checks the info it builds, then
 * checks how the serializer and deserializer map the mask filter identifiers. xUnit makes a fresh
 * instance for each test, so the constructor makes a random folder under the temp path and Dispose
 * deletes it with all its contents. WriteImage makes flat-colour PNGs whose colour PixelOf can
 * read back, and WriteExifJpeg makes a small JPEG carrying a hand-built EXIF block. Exposures go
 * in as path and EV pairs, and LoadImage must run before Image, MiddleImage or CreateImageInfo are
 * read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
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
        /// <summary>
        /// A random name for each instance keeps tests from seeing each other's files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public AuroraDocumentTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The delete is recursive because tests leave images, and the broken file, in the
            // folder.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Every pixel gets the one colour, so any pixel read back shows which exposure it came
        /// from.
        /// </summary>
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

        /// <summary>
        /// libgdiplus writes no property items, so the EXIF block goes into an APP1 segment after
        /// the JPEG's start marker: a little-endian TIFF with the camera in IFD0, the exposure in
        /// the EXIF IFD at 50, the texts and rationals from 116; the focal length is 0/0.
        /// </summary>
        private string WriteExifJpeg(string name)
        {
            // The TIFF body is built in memory first, because the APP1 length written before it
            // needs the body's final size.
            var tiff = new MemoryStream();
            var writer = new BinaryWriter(tiff);
            // Writes one 12-byte IFD entry: tag and type as 16-bit values, then the count and the
            // value or offset as 32-bit values. Offsets count from the start of the TIFF header,
            // not from the start of the file.
            void Entry(int tag, int type, int count, int value)
            {
                writer.Write((ushort)tag);
                writer.Write((ushort)type);
                writer.Write(count);
                writer.Write(value);
            }
            // Three entries of 12 bytes follow this 10-byte start. With the 4-byte next-IFD link
            // after them, the EXIF IFD begins at 10 + 36 + 4 = 50, the offset the third entry
            // gives.
            writer.Write(new byte[] { 0x49, 0x49, 42, 0, 8, 0, 0, 0, 3, 0 });
            // Texts longer than four bytes are stored elsewhere: the 6-byte maker name at 116, and
            // the 21-byte model at 122, which is 116 + 6.
            Entry(0x010F, 2, 6, 116);
            Entry(0x0110, 2, 21, 122);
            Entry(0x8769, 4, 1, 50);
            // A zero next-IFD link ends IFD0.
            writer.Write(0);
            // Five entries: 50 + 2 + 5 × 12 + 4 = 116, where the texts begin.
            writer.Write((ushort)5);
            // The three 8-byte rationals follow the 27 text bytes, at 143, 151 and 159, in the
            // order the numbers are written below.
            Entry(0x829A, 5, 1, 143);
            Entry(0x829D, 5, 1, 151);
            // A single short fits in the value field, so 100 and 38 are the values themselves, not
            // offsets.
            Entry(0x8827, 3, 1, 100);
            Entry(0x920A, 5, 1, 159);
            Entry(0xA405, 3, 1, 38);
            writer.Write(0);
            // Each text ends with its own null, and the counts 6 and 21 include it.
            writer.Write(Encoding.ASCII.GetBytes("Canon\0Canon EOS 5D Mark IV\0"));
            // Numerator and denominator pairs: 1/60, 8/1 and 0/0.
            foreach (var number in new[] { 1, 60, 8, 1, 0, 0 })
            {
                writer.Write(number);
            }
            var jpeg = new MemoryStream();
            using (var bitmap = new Bitmap(8, 6))
            {
                bitmap.Save(jpeg, ImageFormat.Jpeg);
            }
            var bytes = jpeg.ToArray();
            // The segment length counts its own two bytes and the six-byte Exif header as well as
            // the TIFF body. It is written high byte first.
            var length = (int)tiff.Length + 8;
            var path = Path.Combine(_folder, name);
            // The first two bytes of the encoded JPEG are its start marker, so the APP1 segment
            // goes between them and the rest of the file.
            File.WriteAllBytes(path, bytes.Take(2).Concat(new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length })
                .Concat(Encoding.ASCII.GetBytes("Exif\0\0")).Concat(tiff.ToArray()).Concat(bytes.Skip(2)).ToArray());
            return path;
        }

        /// <summary>
        /// Reads only the top-left pixel, which is enough for flat images. Alpha is dropped so the
        /// result compares with an opaque colour.
        /// </summary>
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

            // Each progress value the loader reports is added to phases.
            loader.LoadImage(paths, new HDRSettingWrapper(), phases.Add);

            Assert.Equal(new Size(8, 6), loader.Image.GetSize());
            // MiddleImage holds the 0 EV gray exposure itself, not the merged result.
            Assert.Equal(Color.Gray.ToArgb(), PixelOf(loader.MiddleImage).ToArgb());
            // With no bracket mapping, the file name comes straight from the middle exposure's
            // path.
            var info = loader.CreateImageInfo(null);
            Assert.Equal("normal.png", info.FileName);
            Assert.Equal(new Size(8, 6), info.ImageSize);
            Assert.Equal(3, info.OriginalImagesCount);
            // Progress arrives only twice: 0 at the start, then 100.
            Assert.Equal(new[] { 0, 100 }, phases);
        }

        [Fact]
        public void AMergedImagesInfoCarriesTheMainExposuresExifAndTheExposuresEVRange()
        {
            var paths = new List<KeyValuePair<string, float>>
            {
                new KeyValuePair<string, float>(WriteImage("dark.png", 8, 6, Color.Black), -1),
                new KeyValuePair<string, float>(WriteExifJpeg("normal.jpg"), 0),
                new KeyValuePair<string, float>(WriteImage("bright.png", 8, 6, Color.White), 2)
            };
            var loader = new HdrImageLoader();
            // A null progress callback is accepted.
            loader.LoadImage(paths, new HDRSettingWrapper(), null);

            var info = loader.CreateImageInfo(null);

            // The camera and exposure values come from normal.jpg, the 0 EV file, even though it
            // sits between two PNGs.
            Assert.Equal("Canon", info.CameraName);
            Assert.Equal("Canon EOS 5D Mark IV", info.CameraModel);
            Assert.Equal(100, info.IsoSpeed);
            Assert.Equal(1f / 60, info.ShutterSpeed);
            Assert.Equal(8, info.FNumber);
            // A lens the camera does not know writes its focal length as 0/0.
            Assert.Equal(0, info.FocalLength);
            Assert.Equal(38, info.FocalLength35mm);
            // MinEV and MaxEV are the lowest and highest EVs passed in, -1 and 2, which are not
            // symmetric.
            Assert.Equal(-1, info.MinEV);
            Assert.Equal(2, info.MaxEV);
        }

        [Fact]
        public void AReopenedProjectsMergeOfCacheCopiesIsNamedAfterTheOriginalFile()
        {
            // The exposure is loaded from a file with a cache-style name, as a reopened project
            // holds it.
            var copy = WriteImage("3f2a9c.png", 4, 3, Color.Gray);
            var loader = new HdrImageLoader();

            loader.LoadImage(new List<KeyValuePair<string, float>> { new KeyValuePair<string, float>(copy, 0) }, new HDRSettingWrapper(), null);

            // Each pair maps an original path to a cache file name. The info takes the original's
            // file name, beach.jpg, without its folder.
            var brackets = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(Path.Combine("shots", "beach.jpg"), "3f2a9c.png") };
            Assert.Equal("beach.jpg", loader.CreateImageInfo(brackets).FileName);
        }

        [Fact]
        public void AnExposureTheEngineCannotReadGivesNoImageRatherThanAnError()
        {
            // Text is written under a .png name, so the extension alone does not tell the loader
            // the file is unreadable.
            var unreadable = Path.Combine(_folder, "broken.png");
            File.WriteAllText(unreadable, "not an image");
            var loader = new HdrImageLoader();

            loader.LoadImage(new List<KeyValuePair<string, float>> { new KeyValuePair<string, float>(unreadable, 0) }, new HDRSettingWrapper(), null);

            // LoadImage returns without throwing and leaves Image null.
            Assert.Null(loader.Image);
        }

        [Fact]
        public void AModernMaskIsSavedUnderTheOldMaskIdentifierAndReadBackAsAModernMask()
        {
            var identifier = new AuroraSerializeSpecific(null).SerializeFilterIdentifier(Filters.SceModernMask);

            // Both mask kinds are saved under one identifier, yet reading it gives the modern
            // mask. So an identifier saved for SceMask also reads back as SceModernMask.
            Assert.Equal(new AuroraSerializeSpecific(null).SerializeFilterIdentifier(Filters.SceMask), identifier);
            Assert.Equal(Filters.SceModernMask, new AuroraDeserializeSpecific().DeserializeFilterIdentifier(identifier));
        }
    }
}
