/*
 * Backs the toolbar's zoom list and the zoom value shown beside it. The list offers the
 * fit-to-screen scale, which follows the open image and the view, and fixed scales from 25% to
 * 800%; the toolbar zooms to the picked item's scale. The shown value follows the image's scale
 * as a whole percentage.
 */
using System;
using System.Collections.ObjectModel;
using Aurora.TopToolbar.Models;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace Aurora.TopToolbar.ViewModels
{
    public class ZoomMenuValuesViewModel : ObservableItem
    {
        private static readonly double[] _fixedScales = { 0.25, 0.5, 1, 2, 4, 8 };

        private readonly ZoomMenuItem _fitToScreenItem;
        private ZoomMenuItem _zoomMenuItemSelected;
        private string _zoomValue;

        public ZoomMenuValuesViewModel()
        {
            _fitToScreenItem = new ZoomMenuItem("Fit to Screen".Translate(), 1);
            ZoomMenuItems = new ObservableCollection<ZoomMenuItem> { _fitToScreenItem };
            foreach (double scale in _fixedScales)
            {
                ZoomMenuItems.Add(new ZoomMenuItem(ToPercent(scale), scale));
            }

            ZoomValue = ToPercent(1);
        }

        public ObservableCollection<ZoomMenuItem> ZoomMenuItems { get; }

        public ZoomMenuItem ZoomMenuItemSelected
        {
            get => _zoomMenuItemSelected;
            set
            {
                if (_zoomMenuItemSelected != value)
                {
                    _zoomMenuItemSelected = value;
                    RaisePropertyChanged(() => ZoomMenuItemSelected);
                }
            }
        }

        /// <summary>
        /// The image's scale as shown, e.g. "67%" for 0.666.
        /// </summary>
        public string ZoomValue
        {
            get => _zoomValue;
            private set
            {
                if (_zoomValue != value)
                {
                    _zoomValue = value;
                    RaisePropertyChanged(() => ZoomValue);
                }
            }
        }

        public void ZoomScaleChanged(double scale)
        {
            ZoomValue = ToPercent(scale);
        }

        public void SetFitToScreenValue(double scale)
        {
            _fitToScreenItem.Value = scale;
        }

        private static string ToPercent(double scale)
        {
            return Math.Round(scale * 100) + "%";
        }
    }
}
