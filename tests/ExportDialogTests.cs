/*
 * Checks ResizeParametersViewModel, built from an image's width and height. The tests cover which
 * field each resize type shows, how a typed edge sets the other edge from the aspect ratio, and
 * how edges are capped and bad input ignored.
 */
using Common.ExportDialog.ViewModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Xunit;

namespace Tests
{
    public class ResizeParametersTests
    {
        [Fact]
        public void AnEdgeTypedForAResizeKeepsTheImagesAspectRatio()
        {
            var resize = new ResizeParametersViewModel(3000, 2000);
            resize.SetResize(ResizeTypes.ActualSize);
            // ActualSize shows the image's own size and fixes it.
            Assert.Equal(3000, resize.Width);
            Assert.Equal(2000, resize.Height);
            Assert.True(resize.IsSizeFixed);

            resize.SetResize(ResizeTypes.LongEdge);
            Assert.False(resize.IsSizeFixed);
            Assert.True(resize.IsWidthVisible);
            Assert.False(resize.IsHeightVisible);

            // 1001 × 2000 / 3000 = 667.3, taken as 667. Then 500 × 3000 / 2000 = 750.
            resize.Width = 1001;
            Assert.Equal(667, resize.Height);
            resize.Height = 500;
            Assert.Equal(750, resize.Width);
        }

        [Fact]
        public void NoEdgeGrowsPastTheLimitAndEmptyEdgesAreIgnored()
        {
            var resize = new ResizeParametersViewModel(3000, 2000);

            // Too large a width is cut to 22500, and the height follows at 15000, keeping 3:2.
            resize.Width = 30000;
            Assert.Equal(22500, resize.Width);
            Assert.Equal(15000, resize.Height);

            // For the height the cap lands at 10000, with a width of 15000 from the ratio.
            resize.Height = 20000;
            Assert.Equal(15000, resize.Width);
            Assert.Equal(10000, resize.Height);

            // Zero and negative edges leave the previous size in place.
            resize.Width = 0;
            resize.Height = -5;
            Assert.Equal(15000, resize.Width);
            Assert.Equal(10000, resize.Height);
        }

        /// <summary>
        /// The long edge of a portrait 2000×3000 is its height and the short edge its width. For a
        /// square, LongEdge shows the height field.
        /// </summary>
        [Theory]
        [InlineData(2000, 3000, ResizeTypes.LongEdge, false)]
        [InlineData(2000, 3000, ResizeTypes.ShortEdge, true)]
        [InlineData(3000, 2000, ResizeTypes.ShortEdge, false)]
        [InlineData(2000, 2000, ResizeTypes.LongEdge, false)]
        public void AnEdgeModeShowsOnlyTheFieldOfThatEdge(int width, int height, ResizeTypes type, bool widthShown)
        {
            var resize = new ResizeParametersViewModel(width, height);
            resize.SetResize(type);

            Assert.Equal(widthShown, resize.IsWidthVisible);
            Assert.Equal(!widthShown, resize.IsHeightVisible);
            Assert.False(resize.IsMultiplyVisible);
        }
    }
}
