/*
 * The editor's image area. It shows the open document's current image, or its original while
 * compare or quick compare is on, cut to the part the view state shows; the zoomed render of that
 * part covers it once the part-image model has one. The mouse, wheel, DPI and size inputs go to the
 * zoom view model's commands. The document arrives with NewDocumentCreated; the control settings
 * are those the current module registered (the view registers the colour picker's), or the view's
 * own (pan and zoom) for a module that registered none. The view also carries out the content
 * commands: zoom in and out, fit, 100%, zoom mode, compare and quick compare. It makes and keeps
 * the tools whose input it takes: crop, whose frame it draws over the image, the mask brush and
 * the linear and radial gradient masks.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.GLImageView.Models;
using Common.GLImageView.ViewModels;
using Common.ImageView.Interfaces;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using MiplWrapper;
using Prism.Events;

namespace Common.GLImageView.Views
{
	public partial class GLImageView : UserControl
	{
		#region Fields

		private readonly IEventAggregator _eventAggregator;
		private readonly ZoomImageViewModel _zoomImageViewModel;
		private readonly GLImageModel _glImageModel;
		private readonly CompareVisibilityModel _compareVisibilityModel;
		private readonly ProcessingStateModel _processingStateModel;

		/// <summary>
		/// Used in modules that registered no settings: the image is panned and zoomed, and may be
		/// compared with its original.
		/// </summary>
		private readonly IControlSettings _defaultControlSettings = new ControlSettings
		{
			ControlType = NavigationToViewEnum.PartImage,
			IsCanCompare = true,
			IsCanQuickCompare = true,
		};

		/// <summary>
		/// The colour picker module samples the image under the pointer and picks on a click.
		/// </summary>
		private readonly IControlSettings _pickerControlSettings = new ControlSettings
		{
			ControlType = NavigationToViewEnum.ImagePicker,
			IsCanCompare = true,
			IsCanQuickCompare = true,
		};

		/// <summary>
		/// The tools' subscriptions are weak, so the view keeps them for its lifetime.
		/// </summary>
		private readonly CropModule _cropModule;
		private readonly MaskBrushModule _maskBrushModule;
		private readonly LinearGradientModule _linearGradientModule;
		private readonly RadialGradientModule _radialGradientModule;

		private IImageDocument _document;
		private IControlSettings _controlSettings;
		private ImageVary _currentImage;
		private ImageVary _originalImage;
		private bool _isCompareVisible;
		private bool _isQuickCompareVisible;

		#endregion

		#region Constructors

		/// <summary>
		/// The content commands are joined here, so the command mediator container must be
		/// registered before the view is made.
		/// </summary>
		public GLImageView()
		{
			InitializeComponent();

			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			ControlSettingsCollection.Instance.Register(NavigationToViewEnum.Picker, _pickerControlSettings);
			_cropModule = new CropModule();
			_maskBrushModule = new MaskBrushModule();
			_linearGradientModule = new LinearGradientModule();
			_radialGradientModule = new RadialGradientModule();
			CropFrame.DataContext = _cropModule.ViewModel;
			_controlSettings = GetControlSettings(NavigationManager.Instance.GetCurrentModule());

			_zoomImageViewModel = new ZoomImageViewModel();
			_glImageModel = new GLImageModel();
			_compareVisibilityModel = new CompareVisibilityModel();
			_processingStateModel = new ProcessingStateModel();
			DataContext = _zoomImageViewModel;

			_zoomImageViewModel.PropertyChanged += OnZoomImageViewModelPropertyChanged;
			_glImageModel.ImageCurrentChanged += OnImageCurrentChanged;
			_glImageModel.ImageOriginalChanged += OnImageOriginalChanged;
			_glImageModel.ImageOrientationChanged += OnImageOrientationChanged;
			_glImageModel.GridLinesVisibilityChanged += OnGridLinesVisibilityChanged;
			_glImageModel.DocumentContentChanged = OnDocumentContentChanged;
			_compareVisibilityModel.CompareVisibilityChanged += OnCompareVisibilityChanged;
			_compareVisibilityModel.QuickCompareVisibilityChanged += OnQuickCompareVisibilityChanged;
			_processingStateModel.ImageProcessingStateChanged += OnImageProcessingStateChanged;

			_eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(LoadDocument, ThreadOption.UIThread);
			_eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);

			JoinContentCommands();
		}

		#endregion

		#region Document and settings

		/// <summary>
		/// The previous document is let go first; its images are cleared as the image model
		/// unloads.
		/// </summary>
		private void LoadDocument(IImageDocument document)
		{
			ResetControlSettings();
			_glImageModel.UnloadModel();

			_document = document;

			_glImageModel.LoadModel(_document);
			LoadControlSettings();
		}

		private void OnNavigationToModule(NavigationToViewEnum module)
		{
			IControlSettings controlSettings = GetControlSettings(module);
			if (controlSettings == _controlSettings)
			{
				return;
			}

			ResetControlSettings();
			_controlSettings = controlSettings;
			LoadControlSettings();
		}

		private IControlSettings GetControlSettings(NavigationToViewEnum module)
		{
			return ControlSettingsCollection.Instance.Get(module) ?? _defaultControlSettings;
		}

		/// <summary>
		/// Always paired with ResetControlSettings, because the zoom view model attaches its
		/// handlers on every load, with or without a document.
		/// </summary>
		private void LoadControlSettings()
		{
			_compareVisibilityModel.LoadModel(_controlSettings, _document);
			_zoomImageViewModel.LoadControlSettings(_controlSettings, _document);

			// The picker shows its own cursor; other tools show the hand while the image can be
			// dragged.
			string cursorPath = _controlSettings.ControlType == NavigationToViewEnum.ImagePicker
				? nameof(ZoomImageViewModel.PickerCursor)
				: nameof(ZoomImageViewModel.ZoomCursor);
			ImageSplitter.SetBinding(CursorProperty, new Binding(cursorPath));

			ShowImages();
		}

		private void ResetControlSettings()
		{
			_zoomImageViewModel.ResetControlSettings();
			_compareVisibilityModel.UnloadModel();
			_isCompareVisible = false;
			_isQuickCompareVisible = false;
		}

		/// <summary>
		/// A changed content (a crop) is rendered again for the part now shown.
		/// </summary>
		private void OnDocumentContentChanged(IImageDocument document)
		{
			_zoomImageViewModel.ReLoadDocument();
		}

		#endregion

		#region Images

		private void OnImageCurrentChanged(ImageVary image)
		{
			_currentImage = image;
			ShowImages();
		}

		private void OnImageOriginalChanged(ImageVary image)
		{
			_originalImage = image;
			ShowImages();
		}

		/// <summary>
		/// The images rebuild their bitmaps in the new orientation, so they are shown again.
		/// </summary>
		private void OnImageOrientationChanged(ImageOrientationEnum orientation)
		{
			ShowImages();
		}

		private void OnZoomImageViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ZoomImageViewModel.ImageStateInfo) ||
				e.PropertyName == nameof(ZoomImageViewModel.PartImage) ||
				e.PropertyName == nameof(ZoomImageViewModel.PartOriginalImage))
			{
				ShowImages();
			}
		}

		/// <summary>
		/// Images and view state change on the processing threads too, so the elements are set on
		/// the view's own thread.
		/// </summary>
		private void ShowImages()
		{
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.BeginInvoke(new Action(ShowImages));
				return;
			}

			bool isOriginal = _isCompareVisible || _isQuickCompareVisible;
			ImageVary image = isOriginal ? _originalImage : _currentImage;
			ImageVary partImage = isOriginal ? _zoomImageViewModel.PartOriginalImage : _zoomImageViewModel.PartImage;

			GlImageControl.Source = GetVisiblePart(image?.Image);
			PartImageControl.Source = partImage?.Image;
		}

		/// <summary>
		/// The whole image is rendered to fit the screen; when the view shows only a part of it,
		/// that part is cut out, so a zoomed or panned image is right before its zoomed render
		/// arrives. Example: of a 4000x3000 image shown from (1000, 500) at 2000x1500, a 1000x750
		/// render gives its part from (250, 125) at 500x375.
		/// </summary>
		private BitmapSource GetVisiblePart(BitmapSource image)
		{
			IImageState imageState = _document?.ImageStorage?.ImageState;
			if (image == null || imageState == null)
			{
				return image;
			}

			System.Drawing.Size imageSize = imageState.GetImageSize();
			System.Drawing.Rectangle visibleRect = imageState.GetVisibleImageRect();
			if (imageSize.Width <= 0 || imageSize.Height <= 0 || visibleRect.Size == imageSize)
			{
				return image;
			}

			double scaleX = (double)image.PixelWidth / imageSize.Width;
			double scaleY = (double)image.PixelHeight / imageSize.Height;
			int x = Math.Max(0, Math.Min(image.PixelWidth - 1, (int)Math.Round(visibleRect.X * scaleX)));
			int y = Math.Max(0, Math.Min(image.PixelHeight - 1, (int)Math.Round(visibleRect.Y * scaleY)));
			int width = Math.Max(1, Math.Min(image.PixelWidth - x, (int)Math.Round(visibleRect.Width * scaleX)));
			int height = Math.Max(1, Math.Min(image.PixelHeight - y, (int)Math.Round(visibleRect.Height * scaleY)));

			var part = new CroppedBitmap(image, new Int32Rect(x, y, width, height));
			part.Freeze();
			return part;
		}

		private void OnGridLinesVisibilityChanged(bool isVisible)
		{
			GridLines.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
		}

		private void OnImageProcessingStateChanged(bool isProcessing)
		{
			ProcessingIndicator.Visibility = isProcessing ? Visibility.Visible : Visibility.Collapsed;
		}

		#endregion

		#region Compare

		/// <summary>
		/// The menu follows the compare state through ImageCompareVisibilityChangedEvent.
		/// </summary>
		private void OnCompareVisibilityChanged(bool isVisible)
		{
			_isCompareVisible = isVisible;
			ShowImages();
			_eventAggregator.GetEvent<ImageCompareVisibilityChangedEvent>().Publish(isVisible);
		}

		private void OnQuickCompareVisibilityChanged(bool isVisible)
		{
			_isQuickCompareVisible = isVisible;
			ShowImages();
		}

		#endregion

		#region Content commands

		private void JoinContentCommands()
		{
			ContentCommandManager contentCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>()?.ContentCommands;
			if (contentCommands == null)
			{
				return;
			}

			contentCommands.ZoomIn.ActionExecute = ZoomIn;
			contentCommands.ZoomIn.FunctionCanExecute = HasDocument;
			contentCommands.ZoomOut.ActionExecute = ZoomOut;
			contentCommands.ZoomOut.FunctionCanExecute = HasDocument;
			contentCommands.FitToScreen.ActionExecute = FitToScreen;
			contentCommands.FitToScreen.FunctionCanExecute = HasDocument;
			contentCommands.Zoom100.ActionExecute = Zoom100;
			contentCommands.Zoom100.FunctionCanExecute = HasDocument;
			contentCommands.ChangeZoomMode.ActionExecute = ChangeZoomMode;
			contentCommands.ChangeZoomMode.FunctionCanExecute = HasDocument;
			contentCommands.Compare.ActionExecute = Compare;
			contentCommands.Compare.FunctionCanExecute = CanCompare;
			contentCommands.QuickCompare.ActionExecute = QuickCompare;
			contentCommands.QuickCompare.FunctionCanExecute = CanQuickCompare;
		}

		private IImageState ImageState => _document?.ImageStorage?.ImageState;

		private bool HasDocument()
		{
			return ImageState != null;
		}

		private bool CanCompare()
		{
			return HasDocument() && _controlSettings.IsCanCompare;
		}

		private bool CanQuickCompare()
		{
			return HasDocument() && _controlSettings.IsCanQuickCompare;
		}

		private void ZoomIn()
		{
			ImageState?.ZoomScaleStepChange(true);
		}

		private void ZoomOut()
		{
			ImageState?.ZoomScaleStepChange(false);
		}

		private void FitToScreen()
		{
			ImageState?.ZoomModeChange(ZoomModeEnum.Fit);
		}

		private void Zoom100()
		{
			ImageState?.ZoomModeChange(ZoomModeEnum.Zoom100);
		}

		private void ChangeZoomMode()
		{
			IImageState imageState = ImageState;
			if (imageState == null)
			{
				return;
			}

			imageState.ZoomModeChange(imageState.ImageStateInfo.ZoomMode == ZoomModeEnum.Fit ? ZoomModeEnum.Zoom100 : ZoomModeEnum.Fit);
		}

		/// <summary>
		/// Turns compare on or off; the compare model brings the new state back.
		/// </summary>
		private void Compare()
		{
			if (CanCompare())
			{
				ImageState.SetIsCompareVisible(!_isCompareVisible);
			}
		}

		private void QuickCompare()
		{
			if (CanQuickCompare())
			{
				_eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Publish(!_isQuickCompareVisible);
			}
		}

		#endregion

		#region Inputs

		private void OnParentGridSizeChanged(object sender, SizeChangedEventArgs e)
		{
			_zoomImageViewModel.AvailableWidth = e.NewSize.Width;
			_zoomImageViewModel.AvailableHeight = e.NewSize.Height;
			_zoomImageViewModel.ParentGridSizeChangedCommand.Execute();
		}

		private void OnImageDpiChanged(object sender, DpiChangedEventArgs e)
		{
			_zoomImageViewModel.DpiChangedCommand.Execute(e);
		}

		private void OnImageMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_zoomImageViewModel.MouseLeftButtonDownCommand.Execute(e);
		}

		private void OnImageMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			_zoomImageViewModel.MouseLeftButtonUpCommand.Execute(e);
		}

		private void OnImageMouseMove(object sender, MouseEventArgs e)
		{
			_zoomImageViewModel.MouseMoveCommand.Execute(e);
		}

		private void OnImageMouseEnter(object sender, MouseEventArgs e)
		{
			_zoomImageViewModel.MouseEnterCommand.Execute(e);
		}

		private void OnImageMouseLeave(object sender, MouseEventArgs e)
		{
			_zoomImageViewModel.MouseLeaveCommand.Execute(e);
		}

		private void OnImageMouseWheel(object sender, MouseWheelEventArgs e)
		{
			_zoomImageViewModel.MouseWheelCommand.Execute(e);
		}

		#endregion
	}
}
