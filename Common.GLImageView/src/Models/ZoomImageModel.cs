/*
 * Connects the view's zoom area with the image state. The view supplies its size through
 * GetSizeView, and layout and DPI changes are passed into the image state. State info, background
 * colour and space-key changes come back out as events. LoadModel calls GetSizeView directly, so
 * the delegate must be assigned first. LoadModel then subscribes and pushes the present state info
 * when the view already has a positive size. UnloadModel removes the subscriptions but keeps
 * SpacePressed as it was.
 */
namespace Common.GLImageView.Models
{
	using System;
	using System.Windows;
	using System.Windows.Media;

	using Common.Core.Interfaces;
	using Common.Core.Models.Image;
	using Common.Infrastructure.Events;
	using Common.Infrastructure.Logics;
	using Common.Infrastructure.Settings;

	using Prism.Events;

	public class ZoomImageModel
	{
		#region Поля

		private IImageState _imageState;
		protected readonly IEventAggregator _eventAggregator;
		
		private SubscriptionToken _layoutChangedSubcriptionToken;
		private SubscriptionToken _spaceKeyDownEventSubcriptionToken;
		private SubscriptionToken _spaceKeyUpEventSubcriptionToken;

		public bool SpacePressed { get; private set; }

		public bool IsCanMoveImage => _imageState?.IsCanMoveImage() ?? false;

		#endregion

		#region Действия

		public event Action<ImageStateInfo> ImageStateInfoChanged;

		public event Action<SolidColorBrush> BackgroundColorChanged;

		public Func<Size> GetSizeView;

		public event Action SpacePressedChanged;

		#endregion

		#region Предоставление доступов

		/// <summary>
		/// Read from the shared settings each time, so it reflects the current selection rather
		/// than the last colour event received.
		/// </summary>
		public SolidColorBrush SelectedColor => CommonSettings.Instance.GetSelectedBackgroundColor();
		#endregion

		#region Конструкторы

		public ZoomImageModel()
		{
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
		}

		#endregion

		#region Методы

		#region Публичные методы

		public void LoadModel(IImageState imageState)
		{
			_imageState = imageState;

			if (_imageState == null)
			{
				return;
			}
			
			// LoadMode runs before the state-info handler is attached, so changes it causes are
			// not forwarded. SetCurrentValues sends the resulting info afterwards.
			_imageState.LoadMode(GetSizeView(), true);
			_imageState.ImageStateInfoChanged += OnImageStateInfoChanged;
			_layoutChangedSubcriptionToken = _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Subscribe(OnBackgroundColorChangedEvent, ThreadOption.UIThread);
			_spaceKeyDownEventSubcriptionToken = _eventAggregator.GetEvent<SpaceKeyDownEvent>().Subscribe(OnSpaceKeyDown, ThreadOption.UIThread);
			_spaceKeyUpEventSubcriptionToken = _eventAggregator.GetEvent<SpaceKeyUpEvent>().Subscribe(OnSpaceKeyUp, ThreadOption.UIThread);

			SetCurrentValues();
		}

		public void UnloadModel()
		{
			if (_imageState == null)
			{
				return;
			}

			_imageState.ImageStateInfoChanged -= OnImageStateInfoChanged;
			_eventAggregator.GetEvent<BackgroundColorChangedEvent>().Unsubscribe(_layoutChangedSubcriptionToken);
			_eventAggregator.GetEvent<SpaceKeyDownEvent>().Unsubscribe(_spaceKeyDownEventSubcriptionToken);
			_eventAggregator.GetEvent<SpaceKeyUpEvent>().Unsubscribe(_spaceKeyUpEventSubcriptionToken);
			_imageState = null;
		}

		public void SetParentGridSize(Size size)
		{
			_imageState?.ParentGridSizeChanged(size);
		}

		public void DpiChanged(double dpi)
		{
			_imageState?.DpiChanged(dpi);
		}
		
		#endregion

		#region Приватные методы

		private void OnSpaceKeyDown()
		{
			SpacePressed = true;
			RaiseSpacePressedChanged();
		}

		private void OnSpaceKeyUp()
		{
			SpacePressed = false;
			RaiseSpacePressedChanged();
		}

		private void SetCurrentValues()
		{
			if (_imageState == null)
			{
				return;
			}
			
			var view = RaiseGetSizeView();

			// A view that has not been measured yet skips the initial push. This includes one with
			// zero width or height, or Size.Empty when no delegate is set. The state info then
			// reaches the view only through a later ImageStateInfoChanged.
			if (view.Width > 0 && view.Height > 0)
			{
				_imageState.ParentGridSizeChanged(RaiseGetSizeView());
				RaiseImageStateInfoChanged(_imageState.ImageStateInfo);
			}
		}

		private void OnBackgroundColorChangedEvent(SolidColorBrush color)
		{
			RaiseBackgroundColorChanged(color);
		}

		private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
		{
			RaiseImageStateInfoChanged(imageStateInfo);
		}

		#region Подписки

		private void RaiseImageStateInfoChanged(ImageStateInfo imageStateInfo)
		{
			ImageStateInfoChanged?.Invoke(imageStateInfo);
		}

		private void RaiseBackgroundColorChanged(SolidColorBrush color)
		{
			BackgroundColorChanged?.Invoke(color);
		}

		private Size RaiseGetSizeView()
		{
			// Falls back to Size.Empty, whose width and height are negative infinity, so the
			// positive-size check in SetCurrentValues rejects it.
			return GetSizeView?.Invoke() ?? Size.Empty;
		}

		private void RaiseSpacePressedChanged()
		{
			SpacePressedChanged?.Invoke();
		}

		#endregion

		#endregion

		#endregion
	}
}
