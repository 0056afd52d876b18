/*
 * Keeps an export width and height in the original image's aspect ratio and tells the dialog which
 * size fields to show for each resize mode. The constructor fixes the original size and the
 * width-to-height ratio. The Width and Height setters each derive the other side from that ratio,
 * cap it at 15000 and raise change notifications for both. SetResize picks a mode, which sets the
 * visibility and IsSizeFixed flags and, for actual size and dimensions, resets the size to the
 * original. Width and Height stay 0 until a mode that assigns them has run.
 */
using System;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.MVVM;

namespace Common.ExportDialog.ViewModels
{
    public class ResizeParametersViewModel : ObservableItem
    {
        private readonly int _widthOriginal;
        private readonly int _heightOriginal;

        private int _width;
        private int _height;

        private bool _isWidthVisible;
        private bool _isHeightVisible;
        private bool _isMultiplyVisible;
        private bool _isSizeFixed;

        /// <summary>
        /// Original width divided by original height, fixed at construction; for example, 3000 by
        /// 2000 gives 1.5.
        /// </summary>
        private float _ratio;

        public ResizeParametersViewModel(int width, int height)
        {
            _widthOriginal = width;
            _heightOriginal = height;

            // The division is done in float, so a height of zero gives an infinite or NaN ratio
            // rather than throwing.
            _ratio = (float)width / height;
        }

        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                // Zero, negative and unchanged values are ignored, so no notification is raised
                // for them.
                if (value > 0 && _width != value)
                {
                    // Height is derived from the ratio and capped at 15000. Convert.ToInt32 rounds
                    // to the nearest integer, so a width of 1001 at ratio 1.5 gives a height of
                    // 667.
                    _height = Math.Min(Convert.ToInt32(value / _ratio), 15000);
                    // When the cap is hit, width is recomputed from the capped height so the ratio
                    // still holds: 30000 at ratio 1.5 gives height 15000 and width 22500.
                    _width = (_height == 15000) ? Convert.ToInt32(_height * _ratio) : value;
                    RaisePropertyChanged(() => Width);
                    RaisePropertyChanged(() => Height);
                }
            }
        }

        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                if (value > 0 && _height != value)
                {
                    // This mirrors the Width setter: width comes from the ratio and is capped at
                    // 15000, and if it was capped, height is recomputed. So 20000 at ratio 1.5
                    // gives width 15000 and height 10000.
                    _width = Math.Min(Convert.ToInt32(value * _ratio), 15000);
                    _height = (_width == 15000) ? Convert.ToInt32(_width / _ratio) : value;
                    RaisePropertyChanged(() => Height);
                    RaisePropertyChanged(() => Width);
                }
            }
        }

        public bool IsSizeFixed
        {
            get {
                return _isSizeFixed;
            }
            set
            {
                if (_isSizeFixed != value)
                {
                    _isSizeFixed = value;
                    RaisePropertyChanged(() => IsSizeFixed);
                }
            }
        }

        public bool IsMultiplyVisible
        {
            get
            {
                return _isMultiplyVisible;
            }
            set
            {
                if (_isMultiplyVisible != value)
                {
                    _isMultiplyVisible = value;
                    RaisePropertyChanged(() => IsMultiplyVisible);
                }
            }
        }

        public bool IsWidthVisible
        {
            get
            {
                return _isWidthVisible;
            }
            set
            {
                if (_isWidthVisible != value)
                {
                    _isWidthVisible = value;
                    RaisePropertyChanged(() => IsWidthVisible);
                }
            }
        }

        public bool IsHeightVisible
        {
            get
            {
                return _isHeightVisible;
            }
            set
            {
                if (_isHeightVisible != value)
                {
                    _isHeightVisible = value;
                    RaisePropertyChanged(() => IsHeightVisible);
                }
            }
        }

        /// <summary>
        /// Any mode not listed leaves all flags and sizes untouched.
        /// </summary>
        public void SetResize(ResizeTypes resizeType)
        {
            switch(resizeType)
            {
                case ResizeTypes.ActualSize: SetActualSize(); return;
                case ResizeTypes.LongEdge: SetLongEdge(); return;
                case ResizeTypes.ShortEdge: SetShortEdge(); return;
                case ResizeTypes.Dimensions: SetDimensions(); return;
                default: return;
            }
        }

        private void SetActualSize()
        {
            IsSizeFixed = true;
            IsMultiplyVisible = true;
            IsWidthVisible = true;
            IsMultiplyVisible = true;
            IsHeightVisible = true;
            // Setting Width first already sets both sides from the ratio, so the Height assignment
            // usually matches and is skipped. For example, 3000 by 2000 is fully set by the Width
            // line.
            Width = _widthOriginal;
            Height = _heightOriginal;
        }

        private void SetLongEdge()
        {
            // Only the longer side's field is shown, and the stored size is left as it was.
            IsSizeFixed = false;

            // A square image takes the else branch, so height is the field shown.
            if(_widthOriginal > _heightOriginal)
            {
                IsWidthVisible = true;
                IsMultiplyVisible = false;
                IsHeightVisible = false;
            }
            else
            {
                IsWidthVisible = false;
                IsMultiplyVisible = false;
                IsHeightVisible = true;
            }
        }

        private void SetShortEdge()
        {
            IsSizeFixed = false;

            // A square image takes the else branch here too, so both long edge and short edge show
            // the height field.
            if (_widthOriginal < _heightOriginal)
            {
                IsWidthVisible = true;
                IsMultiplyVisible = false;
                IsHeightVisible = false;
            }
            else
            {
                IsWidthVisible = false;
                IsMultiplyVisible = false;
                IsHeightVisible = true;
            }
        }

        private void SetDimensions()
        {
            // Shows the same fields and resets to the original size like actual size does, but
            // with IsSizeFixed false.
            IsSizeFixed = false;
            IsMultiplyVisible = true;
            IsWidthVisible = true;
            IsHeightVisible = true;
            Width = _widthOriginal;
            Height = _heightOriginal;
        }
    }
}
