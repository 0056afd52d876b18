using System.Collections.Generic;
using System.Windows;
using Common.Core.Models.Image;
using Common.GLImageView.Models;
using Common.ImageView.Enums;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Xunit;

namespace Tests
{
    public class ImageViewMoveTests
    {
        private static (MoveModel Model, ImageState State) Loaded()
        {
            var state = new ImageState();
            state.InitImageState(new System.Drawing.Size(4000, 3000));
            state.LoadMode(new Size(1080, 1160), false);
            var model = new MoveModel();
            model.LoadModel(state);
            return (model, state);
        }

        [Fact]
        public void ADoubleClickShowsOneHundredPercentAroundThePointAndBackToFit()
        {
            var (model, state) = Loaded();
            var cursor = new Point(200, 300);
            var pixel = state.GetImagePointInPixel(cursor);
            var gridBefore = state.ImageStateInfo.ImagesGridSize;

            model.ZoomToPointWithZoomModeChange(ZoomModeEnum.Zoom100, cursor);

            Assert.Equal(ZoomModeEnum.Zoom100, state.ImageStateInfo.ZoomMode);
            Assert.Equal(1, state.ImageStateInfo.Scale);
            Assert.True(model.IsCanMoveImage());
            // The grid grew around its centre, so the same place on screen moved by half the growth.
            var gridAfter = state.ImageStateInfo.ImagesGridSize;
            var samePlace = new Point(cursor.X + (gridAfter.Width - gridBefore.Width) / 2,
                cursor.Y + (gridAfter.Height - gridBefore.Height) / 2);
            var after = state.GetImagePointInPixel(samePlace);
            Assert.InRange(after.X, pixel.X - 2, pixel.X + 2);
            Assert.InRange(after.Y, pixel.Y - 2, pixel.Y + 2);

            model.ZoomToPointWithZoomModeChange(ZoomModeEnum.Fit, cursor);
            Assert.Equal(ZoomModeEnum.Fit, state.ImageStateInfo.ZoomMode);
            Assert.False(model.IsCanMoveImage());
        }

        [Fact]
        public void DraggingMovesTheImageWithThePointerUntilTheModelIsUnloaded()
        {
            var (model, state) = Loaded();
            model.ZoomModeChange(ZoomModeEnum.Zoom100);
            var before = state.GetVisibleImageRect();

            model.MoveImage(new Vector(100, 50), state.ImageStateInfo.Position);

            var moved = state.GetVisibleImageRect();
            Assert.Equal(before.X - 100, moved.X);
            Assert.Equal(before.Y - 50, moved.Y);

            model.UnloadModel();
            model.MoveImage(new Vector(100, 50), state.ImageStateInfo.Position);
            Assert.Equal(moved, state.GetVisibleImageRect());
            Assert.False(model.IsCanMoveImage());
        }
    }

    public class ImageViewBrushTests
    {
        [Fact]
        public void AStrokeReachesTheToolInTheCoordinatesItAskedFor()
        {
            var state = new ImageState();
            state.InitImageState(new System.Drawing.Size(4000, 3000));
            state.LoadMode(new Size(1080, 1160), false);
            var points = new List<Point>();
            var stops = 0;
            var settings = new ControlSettings
            {
                ControlType = NavigationToViewEnum.DrawingBrush,
                CoordinateSystem = CoordinateSystemEnum.Image,
                StartDraw = points.Add,
                Drawing = points.Add,
                StopDraw = () => stops++,
            };
            var model = new BrushModel();
            model.LoadModel(settings, state);

            var grid = state.ImageStateInfo.ImagesGridSize;
            model.RaiseStartDraw(new Point(0, 0));
            model.RaiseDrawing(new Point(grid.Width / 2, grid.Height / 2));
            model.RaiseStopDraw();

            Assert.Equal(2, points.Count);
            Assert.Equal(0, points[0].X, 3);
            Assert.Equal(0, points[0].Y, 3);
            Assert.Equal(0.5, points[1].X, 2);
            Assert.Equal(0.5, points[1].Y, 2);
            Assert.Equal(1, stops);

            settings.CoordinateSystem = CoordinateSystemEnum.View;
            model.LoadModel(settings, state);
            model.RaiseDrawing(new Point(30, 40));
            Assert.Equal(new Point(30, 40), points[2]);

            model.UnloadModel();
            model.RaiseDrawing(new Point(1, 1));
            model.RaiseStopDraw();
            Assert.Equal(3, points.Count);
            Assert.Equal(1, stops);
        }
    }
}
