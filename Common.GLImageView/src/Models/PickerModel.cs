/*
 * Connects the colour picker in the view to the document's picker and filter services. The image
 * state converts pointer positions from view pixels to image pixels. The converted point then
 * either moves the picker or sets temperature and tint for the current picker filter. Preview
 * matrix data and picker filter changes arrive through aggregator events subscribed once for the
 * object's lifetime. SetDocument must come before the position and selection methods, which do
 * nothing without it.
 */
namespace Common.GLImageView.Models
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows;

	using Common.Core.Interfaces;
	using Common.Core.Interfaces.Filters;
	using Common.Core.Services;
	using Common.Infrastructure.Events.PickerEvents;
	using Common.Infrastructure.Logics;

	using MiplWrapper;

	using Prism.Events;

	using Point = System.Windows.Point;

	public class PickerModel
	{
		#region Поля

		private readonly IEventAggregator _eventAggregator;
		private IImageDocument _document;
		private PickerService _pickerService;
		private FiltersService _filterService;
		private IImageState _imageState;

		/// <summary>
		/// Last filter announced by PickerFilterChanged. It is null until the first event and
		/// survives ResetDocument.
		/// </summary>
		private IFilterDTO _filter;

		#endregion

		#region Действия

		public Action<List<ColorData>> PreviewMatrixDataChanged;

		#endregion

		#region Конструкторы

		public PickerModel()
		{
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			Init();
		}

		#endregion

		#region Методы

		#region Приватные методы

		private void Init()
		{
			_eventAggregator.GetEvent<PreviewMatrixDataChanged>().Subscribe(OnPreviewMatrixDataChanged, ThreadOption.UIThread);
			_eventAggregator.GetEvent<Core.Events.DocumentEvents.PickerFilterChanged>().Subscribe(OnPickerFilterChanged, ThreadOption.UIThread);
		}

		private void OnPreviewMatrixDataChanged(List<ColorData> matrix)
		{
			RaisePreviewMatrixDataChaged(matrix);
		}

		private void RaisePreviewMatrixDataChaged(List<ColorData> matrix)
		{
			PreviewMatrixDataChanged?.Invoke(matrix);
		}

		private void OnPickerFilterChanged(IFilterDTO filter)
		{
			_filter = filter;
		}

		#endregion

		#endregion

		#region Публичные методы

		public void SetDocument(IImageDocument document)
		{
			// A null document is ignored, which leaves any previous document's services in place.
			// ResetDocument is what detaches them.
			if (document == null)
			{
				return;
			}
			_document = document;
			_pickerService = _document.PickerService;
			_filterService = _document.FiltersService;
			_imageState = _document.ImageStorage.ImageState;

		}

		public void ResetDocument()
		{
			_pickerService = null;
			_filterService = null;
			_imageState = null;
			_document = null;
		}

		public void UpdatePickerPosition(Point uiPixelPosition)
		{
			if (_imageState == null || _pickerService == null)
			{
				return;
			}

			var imageCoord = _imageState.GetImagePointInPixel(uiPixelPosition);
			_pickerService.UpdatePickerPosition(imageCoord);
		}

		public void SelectPixel(Point uiPixelPosition)
		{
			if (_imageState == null || _pickerService == null)
			{
				return;
			}

			var imageCoord = _imageState.GetImagePointInPixel(uiPixelPosition);
			// Unlike UpdatePickerPosition, this sends the converted point to the filter service
			// together with the last picker filter.
			_filterService.SetTemperatureTintFromPixel(_filter, imageCoord);
		}

		public void SelectPixel(PixelRGBFloat pixel)
		{
			if (_imageState == null || _pickerService == null)
			{
				return;
			}

			_filterService.SetTemperatureTintFromPixel(_filter, pixel);
		}

		/// <summary>
		/// StartUpdate calls the picker service without a null check, so a document must be set
		/// first. StopUpdate tolerates its absence.
		/// </summary>
		public void StartUpdate()
		{
			_pickerService.StartUpdate();
		}

		public void StopUpdate()
		{
			_pickerService?.StopUpdate();
		}

		#endregion
	}
}
