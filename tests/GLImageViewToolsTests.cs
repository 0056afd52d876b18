using System.Windows;
using Aurora.Core.Logics.Mediators;
using Common.Core.DataModels;
using Common.Core.Models.Image;
using Common.GLImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using MiplWrapper;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The image view hands a tool's input over through its brush model, as it does for the
    /// module the editor is in; the services the tools call need a document, which does not load
    /// under Mono, so what runs is how the input becomes the crop, the gradient and the brush
    /// settings, and the tools' relays.
    /// </summary>
    public class GLImageViewToolsTests
    {
        private readonly AuroraCommandMediatorContainer _relays = new AuroraCommandMediatorContainer();

        public GLImageViewToolsTests()
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(_relays);
        }

        /// <summary>
        /// The image is fitted at a fifth of its size: the fit leaves 40 units above and below it.
        /// </summary>
        private static (BrushModel Input, ImageState State) InputOf(Common.ImageView.Interfaces.IControlSettings settings, int width = 4000, int height = 3000)
        {
            var state = new ImageState();
            state.InitImageState(new System.Drawing.Size(width, height));
            state.LoadMode(new Size(width / 5.0, height / 5.0 + 80), false);
            var input = new BrushModel();
            input.LoadModel(settings, state);
            return (input, state);
        }

        private static void Drag(BrushModel input, Point from, Point to)
        {
            input.RaiseStartDraw(from);
            input.RaiseDrawing(to);
            input.RaiseStopDraw();
        }

        [Fact]
        public void ARectangleDrawnOnTheImageBecomesTheCropInImagePixels()
        {
            var crop = new CropModule();
            var (input, state) = InputOf(crop.ControlSettings);
            crop.ViewModel.LoadModel(state);

            Drag(input, new Point(100, 60), new Point(300, 300));

            Assert.True(crop.ViewModel.IsFrameVisible);
            Assert.Equal(new Rect(100, 60, 200, 240), crop.ViewModel.FrameRect);
            CropAdjustment adjustment = crop.ViewModel.GetCropAdjustment(null, ImageOrientationEnum.Top);
            Assert.Equal(new System.Drawing.Point(500, 300), adjustment.CropLocation);
            Assert.Equal(new System.Drawing.Size(1000, 1200), adjustment.CropSize);
            Assert.Equal(new System.Drawing.Point(1000, 900), adjustment.CropCenter);
        }

        [Fact]
        public void AFrameDraggedUpAndLeftPastTheImageStopsAtItsCornerAndAClickCropsNothing()
        {
            var crop = new CropModule();
            var (input, state) = InputOf(crop.ControlSettings);
            crop.ViewModel.LoadModel(state);

            Drag(input, new Point(900, 700), new Point(700, 500));
            CropAdjustment adjustment = crop.ViewModel.GetCropAdjustment(null, ImageOrientationEnum.Top);
            Assert.Equal(new System.Drawing.Point(3500, 2500), adjustment.CropLocation);
            Assert.Equal(new System.Drawing.Size(500, 500), adjustment.CropSize);

            Drag(input, new Point(200, 200), new Point(200, 200));
            Assert.Null(crop.ViewModel.GetCropAdjustment(null, ImageOrientationEnum.Top));
        }

        /// <summary>
        /// The stored image's crop of 3000x2000 at (100, 200) is shown turned a quarter turn
        /// clockwise, 2000x3000: the shown top left quarter is the stored crop's bottom left.
        /// </summary>
        [Fact]
        public void AFrameOnATurnedCroppedImageIsTurnedBackAndMovedByTheCrop()
        {
            var crop = new CropModule();
            var (input, state) = InputOf(crop.ControlSettings, 2000, 3000);
            crop.ViewModel.LoadModel(state);
            var current = new CropAdjustment
            {
                CropLocation = new System.Drawing.Point(100, 200),
                CropSize = new System.Drawing.Size(3000, 2000),
            };

            Drag(input, new Point(0, 0), new Point(100, 150));

            CropAdjustment adjustment = crop.ViewModel.GetCropAdjustment(current, ImageOrientationEnum.Right);
            Assert.Equal(new System.Drawing.Point(100, 1700), adjustment.CropLocation);
            Assert.Equal(new System.Drawing.Size(750, 500), adjustment.CropSize);
        }

        [Fact]
        public void TheCropRelaysTakeTheFrameAwayAndLeaveTheToolForTheEditor()
        {
            var crop = new CropModule();
            var (input, _) = InputOf(crop.ControlSettings);
            NavigationManager.Instance.ResetNavigation();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Crop);
            Assert.True(_relays.ModesCommands.CropDone.CanExecute());

            Drag(input, new Point(100, 60), new Point(300, 300));
            _relays.ModesCommands.ResetCropControl.Execute();
            Assert.False(crop.ViewModel.IsFrameVisible);

            _relays.ModesCommands.CropDone.Execute();
            Assert.Equal(NavigationToViewEnum.Editor, NavigationManager.Instance.GetCurrentModule());
            Assert.False(_relays.ModesCommands.CropDone.CanExecute());
        }

        [Fact]
        public void ADragBecomesTheGradientsStartAndEndPoints()
        {
            var gradient = new LinearGradientModule();
            var (input, _) = InputOf(gradient.ControlSettings);

            Drag(input, new Point(100, 60), new Point(300, 300));

            Assert.True(gradient.ViewModel.IsApplied);
            LinearGradientSettingWrapper setting = gradient.ViewModel.GetLinearGradientSetting();
            Assert.Equal(0.125, setting.StartPoint.X, 3);
            Assert.Equal(0.1, setting.StartPoint.Y, 3);
            Assert.Equal(0.375, setting.EndPoint.X, 3);
            Assert.Equal(0.5, setting.EndPoint.Y, 3);
        }

        [Fact]
        public void AClickWithoutADragSetsNoGradient()
        {
            var gradient = new RadialGradientModule();
            var (input, _) = InputOf(gradient.ControlSettings);
            var changes = 0;
            gradient.ViewModel.GradientChanged += isPreview => changes++;

            input.RaiseStartDraw(new Point(100, 60));
            input.RaiseStopDraw();

            Assert.False(gradient.ViewModel.IsApplied);
            Assert.Equal(0, changes);
        }

        [Fact]
        public void TheBrushCommandsStepTheSizeAndSoftnessWithinTheirBounds()
        {
            var modes = _relays.ModesCommands;
            var brush = new BrushSettingsModel();
            BrushSettingWrapper last = null;
            var changes = 0;
            brush.SettingsChanged += setting => { last = setting; changes++; };
            brush.JoinCommands(modes.IncreaseBrushSize, modes.DescreaseBrushSize, modes.IncreaseBrushSoftness, modes.DescreaseBrushSoftness);

            modes.IncreaseBrushSize.Execute();
            modes.DescreaseBrushSoftness.Execute();
            Assert.Equal(55, last.Size);
            Assert.Equal(0.4f, last.Softness, 3);

            for (int i = 0; i < 200; i++)
            {
                modes.DescreaseBrushSize.Execute();
                modes.IncreaseBrushSoftness.Execute();
            }
            Assert.Equal(5, brush.Size);
            Assert.Equal(100, brush.Softness);
            var atBounds = changes;
            modes.DescreaseBrushSize.Execute();
            modes.IncreaseBrushSoftness.Execute();
            Assert.Equal(atBounds, changes);
        }
    }
}
