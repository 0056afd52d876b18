/*
 * Drives a zoomable image panel. It owns a zoom model and a part-image model, whose events and
 * callbacks feed the bound properties for scale, zoom mode, margins, background and part images.
 * It also owns move, brush and picker helpers, which receive the panel's mouse, wheel and DPI
 * commands. LoadControlSettings attaches the handlers, loads both models from a document and takes
 * the tool from the settings' control type. ResetControlSettings detaches and unloads them, so the
 * two calls are meant to alternate. Every mouse command switches on the stored control type, and
 * in brush-style tools a held space key turns clicks and drags into panning.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Cursors.Helpers;
using Common.GLImageView.Models;
using Common.ImageView.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Common.GLImageView.ViewModels
{
	/// <summary>
	/// 这是用于缩放图像组件的视图模型。<br />
	/// <para>Cn: 这是用于缩放图像组件的视图模型。</para>
	/// </summary>
	public class ZoomImageViewModel : ObservableItem
	{
		#region Fields

		/// <summary>
		/// Source of image state, background colour and space-key state. It is created once in Init
		/// and reloaded per document, and its events are attached only between Subscribe and
		/// Unsubscribe.
		/// </summary>
		private ZoomImageModel _zoomImageModel;
		/// <summary>
		/// Produces the original and current part images, their size and their visibility through
		/// delegate callbacks that Subscribe assigns.
		/// </summary>
		private PartImageModel _partImageModel;

		/// <summary>
		/// Helpers that do the actual panning, brush input and colour picking; this class only
		/// decides which one receives each mouse event.
		/// </summary>
		private BrushViewModel _brushViewModel;
		private PickerViewModel _pickerViewModel;
		private MoveViewModel _moveViewModel;

		/// <summary>
		/// Mirrors the part-image size last reported by the part-image model;
		/// OnPartImageSizeChanged writes both values together.
		/// </summary>
		private double _partImageActualWidth;
		private double _partImageActualHeight;

		/// <summary>
		/// Set from outside through the public properties; OnGetSizeView packs these two values
		/// into the size that both models query and that the margin calculation uses.
		/// </summary>
		private double _availableWidth;
		private double _availableHeight;

		private ImageVary _partOriginalImage;
		private ImageVary _partImage;
		private bool _isZoomImagesVisible;

		/// <summary>
		/// Chosen tool from the last LoadControlSettings. It is not cleared on reset, so
		/// ResetControlSettings tears down the helpers that the previous load set up.
		/// </summary>
		private NavigationToViewEnum _controlType;

		private SolidColorBrush _backgroundColor;

		private IEventAggregator _eventAggregator;

		private Size _controlSize;

		private ImageStateInfo _imageStateInfo;

		private ZoomModeEnum _zoomMode;
		private double _scale;

		private Size _imageMarginSize;

		/// <summary>
		/// When one of these is non-null, a click with the matching click count runs it instead of
		/// the default move or brush start.
		/// </summary>
		private Action _singleClickAction;
		private Action _doubleClickAction;

		private Cursor _handOpen => CursorHelper.Instance.HandOpen;
		private Cursor _handClosed => CursorHelper.Instance.HandClosed;

		/// <summary>
		/// Read from the zoom model on every access, so the cursor reflects the current state
		/// without a cached copy.
		/// </summary>
		private bool _isCanMoveImage => _zoomImageModel.IsCanMoveImage;

		#endregion

		#region Events
		/// <summary>
		/// 当部分图像大小改变时发生的事件。<br />
		/// <para>Cn: 当部分图像大小改变时发生的事件。</para>
		/// </summary>
		public event Action<Size> PartImageSizeChanged;
		#endregion
		#region Methods
		/// <summary>
		/// 光标形状<br />
		/// <para>Cn: 光标形状</para>
		/// </summary>
		public Cursor ZoomCursor
		{
			// The hand cursor appears only in the part-image view or while space is held, and only
			// when the model allows moving. Example: in a brush tool with space held and the mouse
			// up, the result is the open hand; pressing the mouse switches it to the closed hand.
			// A null result leaves the cursor to the view.
			get
			{
				if (_controlType != NavigationToViewEnum.PartImage && !_isSpacePressed)
				{
					return null;
				}

				if (!_isCanMoveImage)
				{
					return null;
				}

				if (!_isMousePressed)
				{
					return _handOpen;
				}

				return _handClosed;
			}
		}

		/// <summary>
		/// 拿取器的光标<br />
		/// <para>Cn: 拿取器的光标</para>
		/// </summary>
		public Cursor PickerCursor => CursorHelper.Instance.Picker;

		/// <summary>
		/// 缩放图像的信息<br />
		/// <para>Cn: 缩放图像的信息</para>
		/// </summary>
		public ImageStateInfo ImageStateInfo
		{
			get
			{
				return _imageStateInfo;
			}
			set
			{
				if (_imageStateInfo != value)
				{
					_imageStateInfo = value;
					this.RaisePropertyChanged(() => ImageStateInfo);
				}
			}
		}

		/// <summary>
		/// 控制大小<br />
		/// <para>Cn: 控制大小</para>
		/// </summary>
		public Size ControlSize
		{
			get
			{
				return _controlSize;
			}
			set
			{
				if (_controlSize != value)
				{
					_controlSize = value;
					this.RaisePropertyChanged(() => ControlSize);
				}
			}
		}

		/// <summary>
		/// 缩放比例<br />
		/// <para>Cn: 缩放比例</para>
		/// </summary>
		public double Scale
		{
			get
			{
				return _scale;
			}
			set
			{
				if (_scale != value)
				{
					_scale = value;
					this.RaisePropertyChanged(() => Scale);
				}
			}
		}

		/// <summary>
		/// 缩放模式<br />
		/// <para>Cn: 缩放模式</para>
		/// </summary>
		public ZoomModeEnum ZoomMode
		{
			get
			{
				return _zoomMode;
			}
			set
			{
				if (_zoomMode != value)
				{
					_zoomMode = value;
					this.RaisePropertyChanged(() => ZoomMode);
				}
			}
		}
		/// <summary>
		/// 表示是否可见缩放图像<br />
		/// <para>Cn: 表示是否可见缩放图像</para>
		/// </summary>
		public bool IsZoomImagesVisible
		{
			get
			{
				return _isZoomImagesVisible;
			}
			set
			{
				if (_isZoomImagesVisible != value)
				{
					_isZoomImagesVisible = value;
					this.RaisePropertyChanged(() => IsZoomImagesVisible);
				}
			}
		}
		/// <summary>
		/// 背景颜色<br />
		/// <para>Cn: 背景颜色</para>
		/// </summary>
		public SolidColorBrush BackgroundColor
		{
			get
			{
				return _backgroundColor;
			}
			set
			{
				if (_backgroundColor != value)
				{
					_backgroundColor = value;
					this.RaisePropertyChanged(() => BackgroundColor);
				}
			}
		}

		/// <summary>
		/// 图像边际大小<br />
		/// <para>Cn: 图像边际大小</para>
		/// </summary>
		public Size ImageMarginSize
		{
			get
			{
				return _imageMarginSize;
			}
			set
			{
				if (_imageMarginSize != value)
				{
					_imageMarginSize = value;
					this.RaisePropertyChanged(() => ImageMarginSize);
				}
			}
		}

		/// <summary>
		/// 部分图像实际宽度<br />
		/// <para>Cn: 部分图像实际宽度</para>
		/// </summary>
		public double PartImageActualWidth
		{
			get
			{
				return _partImageActualWidth;
			}
			set
			{
				if (_partImageActualWidth != value)
				{
					_partImageActualWidth = value;
					this.RaisePropertyChanged(() => PartImageActualWidth);
				}
			}
		}

		/// <summary>
		/// 部分图像实际高度<br />
		/// <para>Cn: 部分图像实际高度</para>
		/// </summary>
		public double PartImageActualHeight
		{
			get
			{
				return _partImageActualHeight;
			}
			set
			{
				if (_partImageActualHeight != value)
				{
					_partImageActualHeight = value;
					this.RaisePropertyChanged(() => PartImageActualHeight);
				}
			}
		}

		/// <summary>
		/// 可用宽度<br />
		/// <para>Cn: 可用宽度</para>
		/// </summary>
		public double AvailableWidth
		{
			get
			{
				return _availableWidth;
			}
			set
			{
				if (_availableWidth != value)
				{
					_availableWidth = value;
					this.RaisePropertyChanged(() => AvailableWidth);
				}
			}
		}

		/// <summary>
		/// 可用高度<br />
		/// <para>Cn: 可用高度</para>
		/// </summary>
		public double AvailableHeight
		{
			get
			{
				return _availableHeight;
			}
			set
			{
				if (_availableHeight != value)
				{
					_availableHeight = value;
					this.RaisePropertyChanged(() => AvailableHeight);
				}
			}
		}

		/// <summary>
		/// 部分原始图像<br />
		/// <para>Cn: 部分原始图像</para>
		/// </summary>
		public ImageVary PartOriginalImage
		{
			get
			{
				return _partOriginalImage;
			}
			set
			{
				if (_partOriginalImage != value)
				{
					_partOriginalImage = value;
					this.RaisePropertyChanged(() => PartOriginalImage);
				}
			}
		}

		/// <summary>
		/// 部分图像<br />
		/// <para>Cn: 部分图像</para>
		/// </summary>
		public ImageVary PartImage
		{
			get
			{
				return _partImage;
			}
			set
			{
				if (_partImage != value)
				{
					_partImage = value;
					this.RaisePropertyChanged(() => PartImage);
				}
			}
		}
		/// <summary>
		/// 拿取器图像<br />
		/// <para>Cn: 拿取器图像</para>
		/// </summary>
		public PickerViewModel PickerViewModel
		{
			get
			{
				return _pickerViewModel;
			}
			set
			{
				if (_pickerViewModel != value)
				{
					_pickerViewModel = value;
					this.RaisePropertyChanged(() => PickerViewModel);
				}
			}
		}

		#endregion

		#region ICommand

		private DelegateCommand _parentGridSizeChangedCommand;

		/// <summary>
		/// 父元素大小已经变更命令<br />
		/// <para>Cn: 父元素大小已经变更命令</para>
		/// </summary>
		public DelegateCommand ParentGridSizeChangedCommand
		{
			// Each command is created on first access and then reused, so bindings always see the
			// same instance.
			get { return _parentGridSizeChangedCommand ?? (_parentGridSizeChangedCommand = new DelegateCommand(ParentGridSizeChangedCommandExecute)); }
		}

		private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonDownCommand;

		/// <summary>
		/// 鼠标左键按下命令<br />
		/// <para>Cn: 鼠标左键按下命令</para>
		/// </summary>
		public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand
		{
			get { return _mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonDownCommandExecute)); }
		}

		private DelegateCommand<DpiChangedEventArgs> _dpiChangedCommand;

		/// <summary>
		/// 分辨率已经变更命令<br />
		/// <para>Cn: 分辨率已经变更命令</para>
		/// </summary>
		public DelegateCommand<DpiChangedEventArgs> DpiChangedCommand
		{
			get { return _dpiChangedCommand ?? (_dpiChangedCommand = new DelegateCommand<DpiChangedEventArgs>(DpiChangedCommandExecute)); }
		}

		private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonUpCommand;

		/// <summary>
		/// 鼠标左键松开命令<br />
		/// <para>Cn: 鼠标左键松开命令</para>
		/// </summary>
		public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonUpCommand
		{
			get { return _mouseLeftButtonUpCommand ?? (_mouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonUpCommandExecute)); }
		}

		private DelegateCommand<MouseEventArgs> _mouseMoveCommand;

		/// <summary>
		/// 鼠标移动命令<br />
		/// <para>Cn: 鼠标移动命令</para>
		/// </summary>
		public DelegateCommand<MouseEventArgs> MouseMoveCommand
		{
			get { return _mouseMoveCommand ?? (_mouseMoveCommand = new DelegateCommand<MouseEventArgs>(MouseMoveCommandExecute)); }
		}

		private DelegateCommand<MouseEventArgs> _mouseEnterCommand;

		/// <summary>
		/// 鼠标进入命令<br />
		/// <para>Cn: 鼠标进入命令</para>
		/// </summary>
		public DelegateCommand<MouseEventArgs> MouseEnterCommand
		{
			get { return _mouseEnterCommand ?? (_mouseEnterCommand = new DelegateCommand<MouseEventArgs>(MouseEnterCommandExecute)); }
		}

		private DelegateCommand<MouseEventArgs> _mouseLeaveCommand;

		/// <summary>
		/// 鼠标离开命令<br />
		/// <para>Cn: 鼠标离开命令</para>
		/// </summary>
		public DelegateCommand<MouseEventArgs> MouseLeaveCommand
		{
			get { return _mouseLeaveCommand ?? (_mouseLeaveCommand = new DelegateCommand<MouseEventArgs>(MouseLeaveCommandExecute)); }
		}

		private DelegateCommand<MouseWheelEventArgs> _mouseWheelCommand;

		/// <summary>
		/// 鼠标滚轮命令<br />
		/// <para>Cn: 鼠标滚轮命令</para>
		/// </summary>
		public DelegateCommand<MouseWheelEventArgs> MouseWheelCommand
		{
			get { return _mouseWheelCommand ?? (_mouseWheelCommand = new DelegateCommand<MouseWheelEventArgs>(MouseWheelCommandExecute)); }
		}

		#endregion

		#region Constructors
		/// <summary>
		/// 用于初始化ZoomImageViewModel类的新实例。<br />
		/// <para>Cn: 初始化ZoomImageViewModel类的新实例。</para>
		/// </summary>
		public ZoomImageViewModel()
		{
			Init();
		}

		/// <summary>
		/// Subscribe runs before the null check, so handlers are attached even when no document or
		/// settings are given. A later ResetControlSettings is then still needed to detach them,
		/// because the zoom-model events use += and would fire twice after a second load without a
		/// reset.
		/// </summary>
		public void LoadControlSettings(IControlSettings controlSettings, IImageDocument document)
		{
			Subscribe();

			if (document == null || controlSettings == null)
			{
				return;
			}

			// Both models must be loaded before the tool switch, because the helpers are loaded
			// from the same document right after.
			_zoomImageModel.LoadModel(document.ImageStorage.ImageState);
			_partImageModel.LoadModel(document);
			_controlType = controlSettings.ControlType;

			_singleClickAction = controlSettings.SingleClickAction;
			_doubleClickAction = controlSettings.DoubleClickAction;

			// A picker left running from a previous picker session is closed when another tool is
			// loaded, so its popup does not stay on screen.
			if (_controlType != NavigationToViewEnum.ImagePicker && _pickerViewModel.IsProcessing)
			{
				_pickerViewModel.HidePopup();
				_pickerViewModel.StopUpdate();
			}

			// Every listed tool gets panning through the move helper. The picker also gets the
			// document and starts updating, while drawing, retouch, selection and crop tools also
			// load the brush helper from the image state. Other control types load no helper.
			switch (_controlType)
			{
				case NavigationToViewEnum.PartImage:
					_moveViewModel.LoadControlSettings(controlSettings, document);
					break;
				case NavigationToViewEnum.ImagePicker:
					_moveViewModel.LoadControlSettings(controlSettings, document);
					_pickerViewModel.SetDocument(document);
					_pickerViewModel.StartUpdate();
					// If the pointer is already over the panel when the picker tool loads, no
					// MouseEnter will follow, so the popup is shown here.
					if (_pickerViewModel.IsMouseOver)
					{
						_pickerViewModel.ShowPopup();
					}

					break;
				case NavigationToViewEnum.DrawingBrush:
				case NavigationToViewEnum.DrawingArea:
				case NavigationToViewEnum.DrawingRectangle:
				case NavigationToViewEnum.Eraser:
				case NavigationToViewEnum.Retouch:
				case NavigationToViewEnum.Selection:
				case NavigationToViewEnum.Crop:
					_moveViewModel.LoadControlSettings(controlSettings, document);
					_brushViewModel.LoadControlSettings(controlSettings, document.ImageStorage.ImageState);
					break;
			}
		}

		/// <summary>
		/// Reverses LoadControlSettings: it detaches the handlers, clears the part images and
		/// unloads both models, then resets the helpers that the stored control type had loaded.
		/// </summary>
		public void ResetControlSettings()
		{
			Unsubscribe();

			_zoomImageModel.UnloadModel();
			_partImageModel.UnloadModel();

			switch (_controlType)
			{
				case NavigationToViewEnum.PartImage:
					_moveViewModel.ResetControlSettings();
					break;
				case NavigationToViewEnum.ImagePicker:
					_moveViewModel.ResetControlSettings();
					_pickerViewModel.ResetDocument();
					break;
				case NavigationToViewEnum.DrawingBrush:
				case NavigationToViewEnum.DrawingArea:
				case NavigationToViewEnum.DrawingRectangle:
				case NavigationToViewEnum.Eraser:
				case NavigationToViewEnum.Retouch:
				case NavigationToViewEnum.Selection:
				case NavigationToViewEnum.Crop:
					_moveViewModel.ResetControlSettings();
					_brushViewModel.ResetControlSettings();
					break;
			}
		}

		/// <summary>
		/// Signals the part-image model with the same call that ends a pan.
		/// </summary>
		public void ReLoadDocument()
		{
			_partImageModel.ImageStopChange();
		}

		#endregion

		
		#region privice

		/// <summary>
		/// Called only from the constructor. The helpers live for the whole view model, and
		/// LoadControlSettings and ResetControlSettings only reload or reset them.
		/// </summary>
		private void Init()
		{
			_zoomImageModel = new ZoomImageModel();
			_partImageModel = new PartImageModel();

			_moveViewModel = new MoveViewModel();
			_brushViewModel = new BrushViewModel();
			_pickerViewModel = new PickerViewModel();
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
		}

		/// <summary>
		/// The zoom-model notifications are events joined with +=, while the part-image and move
		/// callbacks are single delegate slots set with =, so only the events can pile up if this
		/// runs twice.
		/// </summary>
		private void Subscribe()
		{
			_zoomImageModel.ImageStateInfoChanged += OnImageStateInfoChanged;
			_zoomImageModel.BackgroundColorChanged += BackgroundColorChanged;
			_zoomImageModel.GetSizeView = OnGetSizeView;
			_zoomImageModel.SpacePressedChanged += OnSpacePressedChanged;

			_partImageModel.ImageOriginalChanged = OnImageOriginalChanged;
			_partImageModel.ImageCurrentChanged = OnImageCurrentChanged;
			_partImageModel.PartImageSizeChanged = OnPartImageSizeChanged;
			_partImageModel.PartImagesVisibleChanged = OnPartImagesVisibleChanged;
			_partImageModel.GetSizeView = OnGetSizeView;

			_moveViewModel.StartMoveImage = StartMoveImage;
			_moveViewModel.StopMoveImage = StopMoveImage;

			// Takes the current colour at once, because BackgroundColorChanged fires only on later
			// changes.
			BackgroundColor = _zoomImageModel.SelectedColor;
		}

		private void Unsubscribe()
		{
			// GetSizeView is cleared separately because it is a delegate slot, not an event.
			_zoomImageModel.ImageStateInfoChanged -= OnImageStateInfoChanged;
			_zoomImageModel.BackgroundColorChanged -= BackgroundColorChanged;
			_zoomImageModel.SpacePressedChanged -= OnSpacePressedChanged;

			_zoomImageModel.GetSizeView = null;

			_partImageModel.ImageOriginalChanged = null;
			_partImageModel.ImageCurrentChanged = null;
			_partImageModel.PartImageSizeChanged = null;
			_partImageModel.PartImagesVisibleChanged = null;
			_partImageModel.GetSizeView = null;

			_moveViewModel.StartMoveImage = null;
			_moveViewModel.StopMoveImage = null;


			// Setting these to null raises property changes, so the view drops the images of the
			// unloaded document.
			PartImage = null;
			PartOriginalImage = null;
		}

		private void BackgroundColorChanged(SolidColorBrush color)
		{
			BackgroundColor = color;
		}

		/// <summary>
		/// Stores the size for binding and then forwards it to outside listeners through
		/// PartImageSizeChanged, which may have no subscribers.
		/// </summary>
		private void OnPartImageSizeChanged(Size size)
		{
			PartImageActualWidth = size.Width;
			PartImageActualHeight = size.Height;

			PartImageSizeChanged?.Invoke(size);
		}

		private void OnImageOriginalChanged(ImageVary image)
		{
			PartOriginalImage = image;
		}

		/// <summary>
		/// ImageStateInfo is stored first so that mouse handlers reading its ZoomMode and Position
		/// see the new state. Scale and ZoomMode are copied out for direct binding.
		/// </summary>
		private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
		{
			ImageStateInfo = imageStateInfo;
			Scale = imageStateInfo.Scale;
			ZoomMode = imageStateInfo.ZoomMode;

			SetImagesGridSizeChanged(imageStateInfo.ImagesGridSize);

			// The margin centres the image grid inside the available area given by AvailableWidth
			// and AvailableHeight.
			ImageMarginSize = GetImageMargin(OnGetSizeView(), imageStateInfo.ImagesGridSize);
		}

		/// <summary>
		/// Input state shared by the mouse handlers. _forceStartMove marks that space was pressed
		/// during a drag, so the next mouse move should switch from brushing to panning.
		/// </summary>
		private bool _isSpacePressed;
		private bool _isMousePressed;
		private bool _forceStartMove;

		private void OnSpacePressedChanged()
		{
			// Pressing space while the button is already down cannot start a move here, because no
			// button event is available, so the switch is deferred to MouseMoveCommandExecute.
			_isSpacePressed = _zoomImageModel.SpacePressed;
			UpdateCursor();

			if (_isSpacePressed && _isMousePressed)
			{
				_forceStartMove = true;
			}
		}

		/// <summary>
		/// Both cursor properties are computed on demand, so raising their change lets the view
		/// re-read them after any input-state change.
		/// </summary>
		private void UpdateCursor()
		{
			this.RaisePropertyChanged(() => ZoomCursor);
			this.RaisePropertyChanged(() => PickerCursor);
		}

		#endregion

		#region priviceMethod

		/// <summary>
		/// The press flag is set before the cursor refresh, so ZoomCursor already returns the
		/// closed hand for this press.
		/// </summary>
		private void MouseLeftButtonDownCommandExecute(MouseButtonEventArgs args)
		{
			_isMousePressed = true;
			UpdateCursor();

			// ClickCount 1 picks the single-click action, 2 the double-click action, and 3 or more
			// gives null, so a triple click falls through to the default handling.
			Action customAction = args.ClickCount == 1 ? _singleClickAction :
								  args.ClickCount == 2 ? _doubleClickAction : null;

			// The part-image, picker and area/rectangle tools return directly. The brush-style
			// tools continue below, where a held space key chooses panning over brushing, and any
			// other type ignores the press.
			switch (_controlType)
			{
				case NavigationToViewEnum.PartImage:
					ExecuteStartMove(customAction, args);
					return;
				case NavigationToViewEnum.ImagePicker:
					_pickerViewModel.SelectPixel(args);
					return;
				case NavigationToViewEnum.DrawingArea:
				case NavigationToViewEnum.DrawingRectangle:
					ExecuteStartBrush(customAction, args);
					return;
				case NavigationToViewEnum.DrawingBrush:
				case NavigationToViewEnum.Eraser:
				case NavigationToViewEnum.Retouch:
				case NavigationToViewEnum.Selection:
				case NavigationToViewEnum.Crop:
					break;
				default:
					return;
			}

			if (_isSpacePressed)
			{
				ExecuteStartMove(customAction, args);
			}
			else
			{
				ExecuteStartBrush(customAction, args);
			}
		}

		private void ExecuteStartMove(Action customAction, MouseButtonEventArgs args)
		{
			if (customAction != null)
			{
				customAction.Invoke();
				return;
			}

			// Reads ImageStateInfo.ZoomMode, so the zoom model must have raised its state event
			// before the first click.
			_moveViewModel.StartMove(ImageStateInfo.ZoomMode, args);
		}

		private void ExecuteStartBrush(Action customAction, MouseButtonEventArgs args)
		{
			if (customAction != null)
			{
				customAction.Invoke();
				return;
			}

			_brushViewModel.StartBrush(ImageStateInfo.ZoomMode, args);
		}

		/// <summary>
		/// The release is routed by the same control types as the press, plus FullImage. The picker
		/// falls to the default branch, so a release does nothing for it.
		/// </summary>
		private void MouseLeftButtonUpCommandExecute(MouseButtonEventArgs args)
		{
			_isMousePressed = false;
			UpdateCursor();

			switch (_controlType)
			{
				case NavigationToViewEnum.PartImage:
					_moveViewModel.StopMove(ImageStateInfo.ZoomMode, args);
					return;
				case NavigationToViewEnum.DrawingArea:
				case NavigationToViewEnum.DrawingRectangle:
					_brushViewModel.StopBrush(ImageStateInfo.ZoomMode, args);
					return;
				case NavigationToViewEnum.DrawingBrush:
				case NavigationToViewEnum.FullImage:
				case NavigationToViewEnum.Eraser:
				case NavigationToViewEnum.Retouch:
				case NavigationToViewEnum.Selection:
				case NavigationToViewEnum.Crop:
					break;
				default:
					return;
			}

			// The choice uses the space state at release time, so releasing space before the mouse
			// button sends the release to the brush helper.
			if (_isSpacePressed)
			{
				_moveViewModel.StopMove(ImageStateInfo.ZoomMode, args);
			}
			else
			{
				_brushViewModel.StopBrush(ImageStateInfo.ZoomMode, args);
			}
		}

		/// <summary>
		/// The cursor is refreshed on every move, because space and press state can change without
		/// a button event.
		/// </summary>
		private void MouseMoveCommandExecute(MouseEventArgs args)
		{
			UpdateCursor();

			switch (_controlType)
			{
				// In the part-image and picker views every move goes to the move helper, which is
				// expected to act only during a drag. The picker also follows the pointer.
				case NavigationToViewEnum.PartImage:
					_moveViewModel.Move(ImageStateInfo.Position, args);
					return;
				case NavigationToViewEnum.ImagePicker:
					_moveViewModel.Move(ImageStateInfo.Position, args);
					_pickerViewModel.UpdatePickerPosition(args);
					return;
				case NavigationToViewEnum.DrawingArea:
				case NavigationToViewEnum.DrawingRectangle:
					_brushViewModel.MoveMouse(ImageStateInfo.Position, args);
					return;
				case NavigationToViewEnum.DrawingBrush:
				case NavigationToViewEnum.FullImage:
				case NavigationToViewEnum.Eraser:
				case NavigationToViewEnum.Retouch:
				case NavigationToViewEnum.Selection:
				case NavigationToViewEnum.Crop:
					break;
				default:
					return;
			}


			// Handles space pressed mid-drag. A synthetic left-button-down is built from the
			// move's device, timestamp and source, the brush stroke is stopped with it, and a pan
			// is started with it, so the rest of the drag pans the image.
			if (_forceStartMove)
			{
				_forceStartMove = false;

				var newArgs = new MouseButtonEventArgs(args.MouseDevice, args.Timestamp, MouseButton.Left)
				{
					RoutedEvent = UIElement.MouseLeftButtonDownEvent,
					Source = args.Source,
				};

				_brushViewModel.StopBrush(ZoomMode, newArgs);
				_moveViewModel.StartMove(ZoomMode, newArgs);
			}

			// Panning needs both space and the button. Otherwise the brush helper receives the
			// move, which covers both hovering and an ongoing stroke.
			if (_isSpacePressed && _isMousePressed)
			{
				_moveViewModel.Move(ImageStateInfo.Position, args);
			}
			else
			{
				_brushViewModel.MoveMouse(ImageStateInfo.Position, args);
			}
		}

		/// <summary>
		/// IsMouseOver is set for every tool, so a later load of the picker tool knows whether to
		/// show its popup at once.
		/// </summary>
		private void MouseEnterCommandExecute(MouseEventArgs args)
		{
			_pickerViewModel.IsMouseOver = true;

			switch (_controlType)
			{
				case NavigationToViewEnum.DrawingBrush:
					_brushViewModel.Enter(ImageStateInfo.Position, args);
					return;
				case NavigationToViewEnum.ImagePicker:
					_pickerViewModel.StartUpdate();
					_pickerViewModel.ShowPopup();
					break;
			}
		}

		/// <summary>
		/// Only the new horizontal pixels per inch is passed on; the vertical value is not used.
		/// </summary>
		private void DpiChangedCommandExecute(DpiChangedEventArgs arg)
		{
			_zoomImageModel.DpiChanged(arg.NewDpi.PixelsPerInchX);
		}

		/// <summary>
		/// Mirrors MouseEnterCommandExecute: it clears the hover flag and, for the picker, hides
		/// the popup and stops updates until the pointer returns.
		/// </summary>
		private void MouseLeaveCommandExecute(MouseEventArgs args)
		{
			_pickerViewModel.IsMouseOver = false;

			switch (_controlType)
			{
				case NavigationToViewEnum.DrawingBrush:
					_brushViewModel.Leave(ImageStateInfo.Position, args);
					return;
				case NavigationToViewEnum.ImagePicker:
					_pickerViewModel.HidePopup();
					_pickerViewModel.StopUpdate();
					break;
			}
		}

		/// <summary>
		/// The wheel zooms around the pointer in the part-image and picker views. The picker also
		/// moves its marker, because the pixel under the pointer changes.
		/// </summary>
		private void MouseWheelCommandExecute(MouseWheelEventArgs args)
		{
			switch (_controlType)
			{
				case NavigationToViewEnum.PartImage:
					_moveViewModel.ZoomToPoint(args);
					return;
				case NavigationToViewEnum.ImagePicker:
					_moveViewModel.ZoomToPoint(args);
					_pickerViewModel.UpdatePickerPosition(args);
					return;
				case NavigationToViewEnum.DrawingBrush:
				case NavigationToViewEnum.Eraser:
				case NavigationToViewEnum.Retouch:
					// With either Shift key held, these tools leave the wheel unhandled here, so
					// it does not zoom.
					if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
					{
						_moveViewModel.ZoomToPoint(args);
					}
					return;
			}
		}

		/// <summary>
		/// The grid size is pushed to the part-image model only when it differs from the stored
		/// ControlSize, so repeated state events with the same size cause no work.
		/// </summary>
		private void SetImagesGridSizeChanged(Size size)
		{
			if (ControlSize == size)
			{
				return;
			}

			ControlSize = size;

			_partImageModel.GridSizeChanged(size);
		}

		/// <summary>
		/// Returns half the free space on each axis, and zero when the image is at least as large
		/// as the area or when the area has no width or height. Example: an area of 800x600 and an
		/// image of 500x700 give w=300, halved to 150, and h=-100, clamped to 0, so the margin is
		/// 150x0.
		/// </summary>
		private Size GetImageMargin(Size parentGrid, Size imageGrid)
		{
			if (parentGrid.Width == 0 || parentGrid.Height == 0)
			{
				return new Size(0, 0);
			}

			double w = parentGrid.Width - imageGrid.Width;
			double h = parentGrid.Height - imageGrid.Height;

			// The int cast truncates toward zero, so a gap smaller than one unit, such as 0.6, is
			// treated as no gap and gives a zero margin instead of 0.3.
			if ((int)w <= 0)
			{
				w = 0;
			}
			else
			{
				w /= 2;
			}

			if ((int)h <= 0)
			{
				h = 0;
			}
			else
			{
				h /= 2;
			}

			return new Size(w, h);
		}

		/// <summary>
		/// Sends the current available size to the zoom model, which is expected to answer through
		/// ImageStateInfoChanged with a new state and thereby new margins.
		/// </summary>
		private void ParentGridSizeChangedCommandExecute()
		{
			_zoomImageModel.SetParentGridSize(OnGetSizeView());
		}

		/// <summary>
		/// Assigned to both models' GetSizeView slots, so they always read the current available
		/// size.
		/// </summary>
		private Size OnGetSizeView()
		{
			return new Size(AvailableWidth, AvailableHeight);
		}

		private void OnImageCurrentChanged(ImageVary imageVary)
		{
			PartImage = imageVary;
		}

		private void OnPartImagesVisibleChanged(bool isVisible)
		{
			IsZoomImagesVisible = isVisible;
		}

		/// <summary>
		/// Callbacks from the move helper that bracket a pan; the part-image model is told when the
		/// image starts and stops changing.
		/// </summary>
		private void StopMoveImage()
		{
			_partImageModel.ImageStopChange();
		}

		private void StartMoveImage()
		{
			_partImageModel.ImageStartChange();
		}

		#endregion
	}
}
