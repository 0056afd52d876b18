/*
 * Drives the busy indicator by combining render start and finish events with the image load state,
 * all received on the UI thread. The indicator stays shown while rendering or while the image is
 * not fully loaded.
 */
namespace Common.GLImageView.Models
{
	using System;

	using Common.Core.DataModels;
	using Common.Core.Events.DocumentEvents;
	using Common.Infrastructure.Logics;

	using Prism.Events;

	internal class ProcessingStateModel
	{
		#region Поля

		private readonly IEventAggregator _eventAggregator;

		private bool _rendering;
		/// <summary>
		/// Starts as loaded, so a render that finishes before any load-state event hides the
		/// indicator.
		/// </summary>
		private bool _loaded = true;
		#endregion

		public event Action<bool> ImageProcessingStateChanged;

		#region Конструкторы

		public ProcessingStateModel()
		{
			_eventAggregator = EventContainer.EventInstance.EventAggregator;

			Init();
		}
		
		#endregion

		#region Методы

		#region Приватные методы

		private void Init()
		{
			_eventAggregator.GetEvent<RenderStarted>().Subscribe(OnRenderStarted, ThreadOption.UIThread);
			_eventAggregator.GetEvent<RenderFinished>().Subscribe(OnRenderFinished, ThreadOption.UIThread);
			_eventAggregator.GetEvent<ImageLoadStateChanged>().Subscribe(OnImageLoadStateChanged, ThreadOption.UIThread);
		}

		public void OnImageLoadStateChanged(ImageLoadState loadState)
		{
			// Any state other than Full counts as not loaded and shows the indicator. A Full state
			// during rendering raises nothing, so the indicator stays until the render ends.
			_loaded = loadState == ImageLoadState.Full;

			// Если идет процесс рендеринга, то не следует лставить в состояние готовности к показу по завершении обработки. Иначе выскочит справа справа индикатор со знаком "рендеринг".
			if (_rendering && _loaded)
			{
				return;
				
			}
			RaiseImageProcessingStateChanged(!_loaded);
		}

		private void OnRenderStarted()
		{
			_rendering = true;
			RaiseImageProcessingStateChanged(_rendering);
		}

		private void OnRenderFinished()
		{
			_rendering = false;
			// If loading is still under way when rendering ends, the indicator stays until a Full
			// state arrives.
			if (_loaded)
			{
				RaiseImageProcessingStateChanged(_rendering);
			}
		}

		private void RaiseImageProcessingStateChanged(bool isProcessing)
		{
			ImageProcessingStateChanged?.Invoke(isProcessing);
		}

		#endregion

		#endregion
	}
}
