/*
 * Tracks the mouse over an image view, keeps a popup of sampled pixel colours beside the cursor,
 * and on click selects a pixel and navigates to the SpectrLab module. The view calls
 * UpdatePickerPosition as the mouse moves, and the picker model reports sampled colours back
 * through OnPreviewMatrixDataChanged. That callback rebuilds Pixels and the current pixel, which
 * CurrentColor exposes. StartUpdate and StopUpdate bracket the model's updates, and SelectPixel
 * ends a session by stopping them and leaving for the analysis module. UI elements are found once
 * from the first routed event's source and then reused.
 */
using Common.Core.Interfaces;
using Common.Core.Models;
using Common.GLImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.MVVM.Helper;
using MiplWrapper;
using Prism.Commands;
using Prism.Events;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Common.GLImageView.ViewModels
{
    /// <summary>
    /// Relies on the view to forward mouse events and to bind to the notifying properties:
    /// IsPopupVisible, the popup offsets, Pixels and CurrentColor.
    /// </summary>
    public class PickerViewModel : ObservableItem
    {
        #region Properties

        private bool _isMouseOver;
        /// <summary>
        /// Raises no change notification, unlike the popup properties below.
        /// </summary>
        public bool IsMouseOver { get => _isMouseOver; set => _isMouseOver = value; }
        private bool _isProccessing;
        public bool IsProcessing { get => _isProccessing; private set => _isProccessing = value; }

        /// <summary>
        /// Offsets that keep the popup down and to the right of the cursor rather than under it.
        /// </summary>
        private double _popupHorizontalShift => 15.0f;
        private double _popupVerticalShift => 10.0f;

        /// <summary>
        /// Colour shown for matrix entries that are null.
        /// </summary>
        private readonly Color _defaultColor = Color.FromRgb(27, 27, 27);
        #endregion

        #region Fields
        private PickerModel _pickerModel;

        private UserControl _glImageView;
        private FrameworkElement _imageSplitter;
        private FrameworkElement _glImageControl;

        private bool _isPopupVisible;
        public bool IsPopupVisible
        {
            get => _isPopupVisible;
            set
            {
                if (_isPopupVisible != value)
                {
                    _isPopupVisible = value;
                    RaisePropertyChanged(() => IsPopupVisible);
                }
            }
        }

        private double _popupHorizontalOffset;
        public double PopupHorizontalOffset
        {
            get => _popupHorizontalOffset;
            set
            {
                if (_popupHorizontalOffset != value)
                {
                    _popupHorizontalOffset = value;
                    RaisePropertyChanged(() => PopupHorizontalOffset);
                }
            }
        }

        private double _popupVerticalOffset;
        public double PopupVerticalOffset
        {
            get => _popupVerticalOffset;
            set
            {
                if (_popupVerticalOffset != value)
                {
                    _popupVerticalOffset = value;
                    RaisePropertyChanged(() => PopupVerticalOffset);
                }
            }
        }

        private List<ColorData> _pixelsData;
        private ColorData _currentPixel;

        private List<Color> _pixels;
        public List<Color> Pixels
        { 
            get => _pixels;
            set
            {
                if (_pixels != value)
                {
                    _pixels = value;
                    RaisePropertyChanged(() => Pixels);
                }
            }
        }

        public Color CurrentColor
        {
            // Red whenever no current pixel is set, for example after the popup is hidden.
            get => _currentPixel?.Color() ?? Colors.Red;
        }
        #endregion

        #region Constructo(s)

        public PickerViewModel()
        {
            Init();
        }
        #endregion

        #region Private Method(s)

        private void Init()
        {
            _pickerModel = new PickerModel();
            // Connects the model's sampling output to this view model before any updates start.
            _pickerModel.PreviewMatrixDataChanged = OnPreviewMatrixDataChanged;

            _pixelsData = new List<ColorData>();
            Pixels = new List<Color>();
        }

        public void StartUpdate()
        {
            _pickerModel.StartUpdate();

            IsProcessing = true;
        }

        public void StopUpdate()
        {
            // Refreshes the current pixel from the latest matrix before the model stops sending
            // new data.
            UpdateCurrentPixel();
            _pickerModel.StopUpdate();
            IsProcessing = false;
        }

        public void ShowPopup()
        {
            IsPopupVisible = true;
        }

        public void HidePopup()
        {
            IsPopupVisible = false;
            // Must follow the visibility change: UpdateCurrentPixel sees the popup hidden, clears
            // the current pixel and so resets CurrentColor.
            UpdateCurrentPixel();
        }

        public void UpdatePickerPosition(MouseEventArgs args)
        {
            if (!InitElements(args))
            {
                return;
            }

            // The popup is placed in GLImageView coordinates, while the model gets the position
            // relative to the image control. For example, a cursor at (100, 40) in the view gives
            // offsets (115, 50).
            Point popupPosition = args.GetPosition(_glImageView);

            PopupHorizontalOffset = popupPosition.X + _popupHorizontalShift;
            PopupVerticalOffset = popupPosition.Y + _popupVerticalShift;

            Point mousePosition = args.GetPosition(_glImageControl);
            _pickerModel.UpdatePickerPosition(mousePosition);
        }

        private void UpdateCurrentPixel()
        {
            // Picks an entry only while the popup is visible and at least two entries exist. With
            // nine entries it reads index 4, and otherwise -1 clears the current pixel.
            int pixelIndex = IsPopupVisible && _pixelsData != null && _pixelsData.Count >= 2 ? (_pixelsData.Count / 2) : -1;
            _currentPixel = pixelIndex > 0 ? _pixelsData[pixelIndex] : null;

            // Raised on every call because CurrentColor has no field of its own to compare.
            RaisePropertyChanged(() => CurrentColor);
        }

        public void SelectPixel(MouseButtonEventArgs args)
        {
            SelectPixelCorrect(args);
        }

        private void SelectPixelCorrect(MouseButtonEventArgs args)
        {
            if (!InitElements(args))
            {
                return;
            }

            Point mousePosition = args.GetPosition(_glImageControl);
            _pickerModel.SelectPixel(mousePosition);

            // Hiding first clears the current pixel before the model stops and the navigation
            // leaves the view.
            HidePopup();

            _pickerModel.StopUpdate();
            IsProcessing = false;

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.SpectrLab);
        }

        private void SelectPixelTemporaryAurora()
        {
            if (_currentPixel == null)
            {
                return;
            }

            _pickerModel.SelectPixel(_currentPixel.Pixel());

            HidePopup();

            _pickerModel.StopUpdate();

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.SpectrLab);
        }

        private bool InitElements(RoutedEventArgs args)
        {
            //Cause we already initialize necessary elements for model to work.
            if (_glImageView != null && _glImageControl != null)
            {
                return true;
            }

            // The event source is expected to be inside the GLImageView, which is found by walking
            // up the tree. The image control is then found by name below it. Any failure returns
            // false, and the next event tries again.
            _imageSplitter = args.Source as FrameworkElement;
            if (_imageSplitter == null)
            {
                return false;
            }

            _glImageView = UIHelper.FindParent<Views.GLImageView>(_imageSplitter);
            if (_glImageView == null)
            {
                return false;
            }

            _glImageControl = UIHelper.FindChild(_glImageView, "GlImageControl");
            if (_glImageControl == null)
            {
                return false;
            }

            return true;
        }

        private void OnPreviewMatrixDataChanged(List<ColorData> matrix)
        {
            _pixelsData = matrix;

            // Runs before the colour list is rebuilt, so CurrentColor is notified from the new
            // matrix first.
            UpdateCurrentPixel();

            List<Color> newPixels = new List<Color>();
            foreach (ColorData pixel in _pixelsData)
            {
                newPixels.Add(pixel?.Color() ?? _defaultColor);
            }

            // A new list is always assigned, because the setter compares references and would not
            // notify for a list changed in place.
            Pixels = newPixels;
        }

        #endregion

        #region Public Method(s)

        #region IOpenableViewModel

        public void SetDocument(IImageDocument document)
        {
            // Passed straight to the picker model, which does the sampling for this document.
            _pickerModel.SetDocument(document);
        }

        public void ResetDocument()
        {
            _pickerModel.ResetDocument();
        }
        #endregion

        #endregion
    }
}
