/*
 * Relays two compare-visibility signals to the view, each gated by a permission flag taken from
 * control settings. Ordinary compare visibility comes from the loaded document's image state and
 * is forwarded only while compare is allowed. Quick compare visibility comes from an
 * application-wide aggregator event subscribed once in the constructor and is forwarded only while
 * quick compare is allowed. Loading a document resets its compare visibility to hidden.
 */
namespace Common.GLImageView.Models
{
	using System;

	using Common.Core.Interfaces;
	using Common.ImageView.Interfaces;
	using Common.Infrastructure.Events;
	using Common.Infrastructure.Logics;

	using Prism.Events;

	public class CompareVisibilityModel
	{
		#region Поля

		protected readonly IEventAggregator _eventAggregator;

		private IImageDocument _imageDocument;

		private bool _isCanCompare;

		private bool _isCanQuickCompare;

		#endregion

		#region Действия

		/// <summary>
		///  Событие изменения видимости переключения сравнения изображений
		/// </summary>
		public event Action<bool> CompareVisibilityChanged;

		/// <summary>
		///  Событие изменения видимости быстрого сравнения изображений
		/// </summary>
		public event Action<bool> QuickCompareVisibilityChanged;

		#endregion

		#region Конструкторы

		public CompareVisibilityModel()
		{
			// UnloadModel never removes the subscription made in Init. Quick compare changes
			// therefore keep arriving between documents and are filtered by the last loaded flags.
			_eventAggregator = EventContainer.EventInstance.EventAggregator;

			Init();
		}

		#endregion

		#region Методы

		#region Публичные методы

		public void LoadModel(IControlSettings controlSettings, IImageDocument document)
		{
			_imageDocument = document;

			// A null document is stored and nothing is subscribed, so UnloadModel then returns
			// early.
			if (_imageDocument == null)
			{
				return;
			}

			_imageDocument.ImageStorage.ImageState.IsCompareVisibleChanged += OnImageCompareVisibilityChanged;

			_isCanCompare = controlSettings.IsCanCompare;
			_isCanQuickCompare = controlSettings.IsCanQuickCompare;

			// Every load starts with compare hidden, whatever state the document had before.
			SetCurrentValues();
		}

		public void UnloadModel()
		{
			if (_imageDocument == null)
			{
				return;
			}

			_imageDocument.ImageStorage.ImageState.IsCompareVisibleChanged -= OnImageCompareVisibilityChanged;
			_imageDocument = null;
		}
		
		#endregion

		#region Приватные методы

		private void Init()
		{
			_eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Subscribe(OnImageQuickCompareVisibilityChanged, ThreadOption.UIThread);
		}

		private void SetCurrentValues()
		{
			_imageDocument.ImageStorage.ImageState.SetIsCompareVisible(false);
		}

		private void OnImageCompareVisibilityChanged(bool isVisible)
		{
			if (_isCanCompare)
			{
				RaiseCompareVisibilityChanged(isVisible);
			}
		}

		private void OnImageQuickCompareVisibilityChanged(bool isVisible)
		{
			if (_isCanQuickCompare)
			{
				RaiseQuickCompareVisibilityChanged(isVisible);
			}
		}

		private void RaiseCompareVisibilityChanged(bool isVisible)
		{
			CompareVisibilityChanged?.Invoke(isVisible);
		}

		private void RaiseQuickCompareVisibilityChanged(bool isVisible)
		{
			QuickCompareVisibilityChanged?.Invoke(isVisible);
		}

		#endregion

		#endregion
	}
}
