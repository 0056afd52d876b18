/*
 * Drives a tone-curve editor for a curves filter. Init wraps the model's RGB, red, green and blue
 * curves in CurveDataViewModels, each given its own colour, histogram channel and the fixed 200 by
 * 200 display size. It collects them in Curves and selects RGB first. The histogram image behind
 * the curves is chosen from the model's histogram set by the selected curve's channel. This
 * happens once at start and again each time the model raises HistogramImagesChanged. The black,
 * gray and white reset commands act on whichever curve is selected.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;
using Prism.Commands;

namespace Aurora.Filters.ViewModels.Filters
{
    public class CurvesViewModel : BaseFilterViewModel
    {
        #region private members

        /// <summary>
        /// Width and height share one value, so the plotting area is square. Every curve receives
        /// these sizes, and the diagonal endpoints are derived from them.
        /// </summary>
        private const double CurvesDisplayWidth = 200;
        private const double CurvesDisplayHeight = 200;
        private const double CurveLineThickness = 1;
        /// <summary>
        /// Parsed from hex strings once per instance, then passed to the matching
        /// CurveDataViewModel in Init.
        /// </summary>
        private readonly Color ColorWhite = (Color) ColorConverter.ConvertFromString("#d8d8d8");
        private readonly Color ColorRed = (Color)ColorConverter.ConvertFromString("#f1263f");
        private readonly Color ColorGreen = (Color)ColorConverter.ConvertFromString("#7cb53e");
        private readonly Color ColorBlue = (Color)ColorConverter.ConvertFromString("#53a0fa");

        private Curves _model;
        private CurveDataViewModel _selectedCurve;
        private ObservableCollection<CurveDataViewModel> _curves;
        private BitmapSource _histogramImage;
        private DelegateCommand _resetBlackCurvesCommand;
        private DelegateCommand _resetGrayCurvesCommand;
        private DelegateCommand _resetWhiteCurvesCommand;
        #endregion prviate members;

        #region .ctor

        public CurvesViewModel(Curves model)
        {
            _model = model;
            Init();
        }

        #endregion .ctor

        #region public overriden methods
        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion  public overriden methods

        #region properties
        public CurveDataViewModel RGB { get; set; }
        public CurveDataViewModel Red { get; set; }
        public CurveDataViewModel Green { get; set; }
        public CurveDataViewModel Blue { get; set; }

        public DelegateCommand ResetBlackCurvesCommand
        {
            get
            {
                return _resetBlackCurvesCommand ??
                       (_resetBlackCurvesCommand =
                           new DelegateCommand(ResetBlackCurvesCommandExecute, ResetBlackCurvesCommandCanExecute));
            }
        }

        public DelegateCommand ResetGrayCurvesCommand
        {
            get
            {
                return _resetGrayCurvesCommand ??
                       (_resetGrayCurvesCommand = new DelegateCommand(ResetGrayCurvesCommandExecute));
            }
        }

        public DelegateCommand ResetWhiteCurvesCommand
        {
            get
            {
                return _resetWhiteCurvesCommand ??
                       (_resetWhiteCurvesCommand =
                           new DelegateCommand(ResetWhiteCurvesCommandExecute, ResetWhiteCurvesCommandCanExecute));
            }
        }

        /// <summary>
        /// Enabled only while the selected curve's white point is not exactly 1.0. The comparison
        /// is exact, so a value one rounding step away from 1.0 still enables the reset.
        /// </summary>
        private bool ResetWhiteCurvesCommandCanExecute()
        {
            return SelectedCurve.White != 1.0;
        }

        private void ResetWhiteCurvesCommandExecute()
        {
            SelectedCurve.ResetWhite();
        }

        /// <summary>
        /// The black point follows the same rule against exactly 0.0. The gray reset has no such
        /// check and is always enabled.
        /// </summary>
        private bool ResetBlackCurvesCommandCanExecute()
        {
            return SelectedCurve.Black != 0.0;
        }

        private void ResetBlackCurvesCommandExecute()
        {
            SelectedCurve.ResetBlack();
        }

        private void ResetGrayCurvesCommandExecute()
        {
            SelectedCurve.ResetGray();
        }

        public double DisplayWidth
        {
            get { return CurvesDisplayWidth; }
        }

        public double DisplayHeight
        {
            get { return CurvesDisplayHeight; }
        }

        /// <summary>
        /// WPF places y = 0 at the top, so this diagonal runs from the bottom-left corner (0, 200)
        /// to the top-right corner (200, 0), the line where output equals input.
        /// </summary>
        public Point DiagonalStartPoint
        {
            get { return new Point(0, DisplayHeight); }
        }

        public Point DiagonalEndPoint
        {
            get { return new Point(DisplayWidth, 0); }
        }

        public double LineThickness
        {
            get { return CurveLineThickness; }
        }

        public CurveDataViewModel SelectedCurve
        {
            get { return _selectedCurve; }
            set
            {
                // Assigning the curve that is already selected returns early, so no change
                // notification is raised.
                if (_selectedCurve == value)
                {
                    return;
                }

                _selectedCurve = value;
                RaisePropertyChanged(() => SelectedCurve);

                if (_selectedCurve != null)
                {
                    SetHistogramImage(_model.HistogramImages);
                }
            }
        }

        public ObservableCollection<CurveDataViewModel> Curves
        {
            get { return _curves; }
            set
            {
                _curves = value;
                RaisePropertyChanged(() => Curves);
            }
        }

        /// <summary>
        /// Raises notification only when a different bitmap reference arrives, so a repeated
        /// histogram event carrying the same image notifies nothing.
        /// </summary>
        public BitmapSource HistogramImage
        {
            get { return _histogramImage; }
            set
            {
                if (_histogramImage != value)
                {
                    _histogramImage = value;
                    RaisePropertyChanged(() => HistogramImage);
                }
            }
        }

        #endregion properties

        #region private methods

        private void Init()
        {
            RGB = new CurveDataViewModel(_model.RGB, ColorWhite, HistogramEnum.Gray,DisplayWidth, DisplayHeight);
            Red = new CurveDataViewModel(_model.Red, ColorRed, HistogramEnum.Red, DisplayWidth, DisplayHeight);
            Green = new CurveDataViewModel(_model.Green, ColorGreen, HistogramEnum.Green, DisplayWidth, DisplayHeight);
            Blue = new CurveDataViewModel(_model.Blue, ColorBlue, HistogramEnum.Blue, DisplayWidth, DisplayHeight);

            // Order matters: RGB comes first, so FirstOrDefault selects the combined curve by
            // default.
            Curves = new ObservableCollection<CurveDataViewModel> { RGB, Red, Green, Blue };
            SelectedCurve = Curves.FirstOrDefault();

            // Must come after SelectedCurve is set, because SetHistogramImage reads
            // SelectedCurve.HistogramType and would throw on null.
            SetHistogramImage(_model.HistogramImages);

            // Subscribed after the first image is set, so later histogram updates from the model
            // flow through OnHistogramImagesChanged. The handler is not removed in this class.
            _model.HistogramImagesChanged += OnHistogramImagesChanged;
        }

        private void OnHistogramImagesChanged(HistogramImages histogramImages)
        {
            SetHistogramImage(histogramImages);
        }

        /// <summary>
        /// Depend to current selected curve with histogram type channel show histogram image
        /// </summary>
        /// <param name="histogramImages"></param>
        private void SetHistogramImage(HistogramImages histogramImages)
        {
            // A null set leaves the current histogram image in place instead of clearing it.
            if (histogramImages == null)
            {
                return;
            }

            // Example: with Red selected, only HistogramCurvesRed is taken from the set. A channel
            // value other than these four matches no case and leaves the image unchanged.
            switch (SelectedCurve.HistogramType)
            {
                case HistogramEnum.Gray:
                    HistogramImage = histogramImages.HistogramCurvesGray;
                    break;

                case HistogramEnum.Red:
                    HistogramImage = histogramImages.HistogramCurvesRed;
                    break;

                case HistogramEnum.Green:
                    HistogramImage = histogramImages.HistogramCurvesGreen;
                    break;

                case HistogramEnum.Blue:
                    HistogramImage = histogramImages.HistogramCurvesBlue;
                    break;
            }
        }

        #endregion private methods
    }
}
