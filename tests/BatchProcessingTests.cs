/*
 * Runs BatchProcessingModel's set preparation and its Run loop on PNG sets written into a temp
 * folder for each test, exporting into an "out" folder inside it. BatchSettings wraps
 * ExportParameters, whose directory is set first. AddSet checks a group of exposures and either
 * adds a set or returns an error. PrepareSet is called once per set with one HashSet of used paths
 * shared across the calls, so later sets avoid names already taken. Run goes through the sets,
 * reports progress and returns the sets it could not merge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Common.BatchProcessing.Models;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The batch builds each set on a Processing, which does not load under Mono (its
    /// GetMaskThumbnail returns a PresentationCore BitmapSource), so the operations of a set, their
    /// order and the export that writes its file are checked by reading BatchProcessingModel's
    /// ProcessSet. What runs is everything before it: taking a set, merging it through the engine,
    /// choosing its file and size, and the run's handling of a set that can no longer be merged.
    /// </summary>
    public class BatchProcessingTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public BatchProcessingTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Any subfolder in the name is made first, so sets in a and b can hold files with the same
        /// name.
        /// </summary>
        private string WriteImage(string name, int width, int height)
        {
            var path = Path.Combine(_folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var bitmap = new Bitmap(width, height))
            {
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// The out folder must exist before SetDirectory, which returns true when it accepts the
        /// folder.
        /// </summary>
        private BatchSettings Settings()
        {
            var parameters = new ExportParameters();
            Directory.CreateDirectory(Path.Combine(_folder, "out"));
            Assert.True(parameters.SetDirectory(Path.Combine(_folder, "out")));
            return new BatchSettings(parameters);
        }

        [Fact]
        public void EachSetGetsAFileOfItsOwnNamedAfterItsMainExposureAtTheAskedSize()
        {
            var settings = Settings();
            settings.ExportParameters.ResizeType = ResizeTypes.LongEdge;
            settings.ExportParameters.Width = 20;
            // An existing IMG.jpg in out makes the first set skip that name.
            File.WriteAllText(Path.Combine(_folder, "out", "IMG.jpg"), "an earlier export");
            // Two single-exposure sets both named IMG check that numbering carries across sets.
            settings.AddSet(new[] { WriteImage(Path.Combine("a", "IMG.png"), 40, 30) });
            settings.AddSet(new[] { WriteImage(Path.Combine("b", "IMG.png"), 40, 30) });
            settings.AddSet(new[] { WriteImage("dark.png", 30, 40), WriteImage("normal.png", 30, 40), WriteImage("bright.png", 30, 40) });

            var model = new BatchProcessingModel();
            var usedPaths = new HashSet<string>();
            var files = new List<ExportParameters>();
            foreach (var set in settings.Sets)
            {
                // One usedPaths goes to every call, and the different names below show each taken
                // path being kept.
                var (image, parameters) = model.PrepareSet(set, settings, usedPaths, CancellationToken.None);
                Assert.NotNull(image);
                files.Add(parameters);
            }

            // IMG.jpg is already on disk, so numbering starts at 2, and the next IMG set gets 3.
            Assert.Equal(Path.Combine(_folder, "out", "IMG (2).jpg"), files[0].ExportFilePath);
            Assert.Equal(Path.Combine(_folder, "out", "IMG (3).jpg"), files[1].ExportFilePath);
            // A three-exposure set is named after its middle exposure, normal.png, and exported
            // with the .jpg extension.
            Assert.Equal(Path.Combine(_folder, "out", "normal.jpg"), files[2].ExportFilePath);
            Assert.Equal(Path.Combine(_folder, "normal.png"), files[2].FilePathOriginalMiddle);
            // A long edge of 20 on 40×30 gives 20×15. On the portrait 30×40 the long edge is the
            // height, giving 15×20.
            Assert.Equal(new Size(20, 15), new Size(files[0].Width, files[0].Height));
            Assert.Equal(new Size(15, 20), new Size(files[2].Width, files[2].Height));
        }

        [Fact]
        public void ExposuresOfDifferentSizesAreNotTakenAsASet()
        {
            var settings = Settings();

            // 40×30 and 20×15 have the same aspect ratio, so the sizes must match exactly, not
            // only in shape.
            var error = settings.AddSet(new[] { WriteImage("dark.png", 40, 30), WriteImage("bright.png", 20, 15) });

            // AddSet returns a non-empty error text and adds nothing.
            Assert.NotEmpty(error);
            Assert.Empty(settings.Sets);
        }

        [Fact]
        public void ASetThatCanNoLongerBeOpenedIsReportedAndNotWritten()
        {
            var settings = Settings();
            var path = WriteImage("IMG.png", 40, 30);
            settings.AddSet(new[] { path });
            // Deleting the file after AddSet leaves a set that passed the check but can no longer
            // be read.
            File.Delete(path);
            var reported = new List<int>();

            var failed = new BatchProcessingModel().Run(settings, new SynchronousProgress(reported), CancellationToken.None);

            // Run returns the sets it could not merge, here every set.
            Assert.Equal(settings.Sets, failed);
            // Only 0 is reported for the run.
            Assert.Equal(new[] { 0 }, reported);
            // The failed set writes nothing into out.
            Assert.Empty(Directory.GetFiles(Path.Combine(_folder, "out")));
        }

        [Fact]
        public void ACancelledMergeGivesNoImageAndTakesNoFileName()
        {
            var settings = Settings();
            settings.AddSet(new[] { WriteImage("IMG.png", 40, 30) });
            var usedPaths = new HashSet<string>();
            var cancellation = new CancellationTokenSource();
            // The token is cancelled before the call.
            cancellation.Cancel();

            var (image, parameters) = new BatchProcessingModel().PrepareSet(settings.Sets[0], settings, usedPaths, cancellation.Token);

            Assert.Null(image);
            Assert.Null(parameters);
            // No file name is reserved for a set that gave no image.
            Assert.Empty(usedPaths);
        }

        /// <summary>
        /// Progress&lt;T&gt; would post the reports; this keeps them in order as they are made.
        /// </summary>
        private class SynchronousProgress : IProgress<int>
        {
            private readonly List<int> _reported;

            public SynchronousProgress(List<int> reported)
            {
                _reported = reported;
            }

            public void Report(int value) => _reported.Add(value);
        }
    }
}
