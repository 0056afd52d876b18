/*
 * Represents one curve point whose X and Y are normalized values, mapped onto a panel of fixed
 * width and height. Left and Top convert the point to panel coordinates, with Y flipped because
 * panel Y grows downward. The constructors assign fields directly, so no change notifications fire
 * on creation. MoveTo updates the coordinates and refreshes the derived positions.
 */
using Common.MVVM;

using System;
using System.Windows;

namespace Aurora.Filters.ViewModels.Filters.CurvesHelpers
{
    public class ObservablePoint : ObservableItem
    {
        #region Fields
        private int _index;
        private double _x;
        private double _y;
        private double _containerWidth;
        private double _containerHeight;
        #endregion

        #region Properties
        public int Index
        {
            get { return _index; }
            set 
            {
                _index = value;
                RaisePropertyChanged(() => Index);
            }
        }

        public double X
        {
            get { return _x; }
            set
            {
                if (_x == value)
                    return;

                _x = value;
                RaisePropertyChanged(() => X);
            }
        }

        public double Y
        {
            get { return _y; }
            set
            {
                if (_y == value)
                    return;

                _y = value;
                RaisePropertyChanged(() => Y);
            }
        }

        /// <summary>
        /// For example, x = 0.25 and y = 0.75 in a 200 by 100 panel give Left = 50 and Top = 25.
        /// </summary>
        public double Left => _x * _containerWidth;
        public double Top => (1 - _y) * _containerHeight;
        #endregion

        #region Constructors
        public ObservablePoint(double x, double y, double containerWidth, double containerHeight)
        {
            _containerWidth = containerWidth;
            _containerHeight = containerHeight;

            _x = x;
            _y = y;
        }

        public ObservablePoint(Point donor, double containerWidth, double containerHeight)
        {
            _containerWidth = containerWidth;
            _containerHeight = containerHeight;

            _x = donor.X;
            _y = donor.Y;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The X and Y setters notify only for themselves. Left and Top are computed, so they must
        /// be raised here; setting X or Y directly does not refresh them.
        /// </summary>
        public void MoveTo(double x, double y)
        {
            X = x;
            Y = y;

            RaisePropertyChanged(() => Left);
            RaisePropertyChanged(() => Top);
        }

        public void MoveTo(Point point)
        {
            MoveTo(point.X, point.Y);
        }

        /// <summary>
        /// Returns the normalized coordinates, as opposed to ToPoint, which returns the same
        /// position as Left and Top.
        /// </summary>
        public Point ToCalibratedPoint()
        {
            return new Point(_x, _y);
        }

        public Point ToPoint()
        {
            return new Point(_x * _containerWidth, (1 - _y) * _containerHeight);
        }
        #endregion
    }
}
