/*
 * The knots of one tone curve and its three adjusters. Knots lie in the unit square and are kept
 * sorted by x; the first knot's x is the black point and the last knot's x the white point. The
 * gray adjuster (Power) is an x between them; Bend is the exponent that maps the gray point's
 * relative place between black and white onto the middle, so a gray point halfway gives 1. A new
 * curve has gray at 0.5 and no knots until they are set or SetDefault makes the diagonal from
 * (0,0) to (1,1), so the curve's view draws whatever knots it first reads. Changes of the black
 * point, the white point and the gray adjuster are reported through the three events, with the
 * new value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Common.Filters.Helpers
{
    public class CurveDataModel
    {
        private const double DefaultPower = 0.5;

        /// <summary>
        /// The gray adjuster stays this far inside the black and white points, and an end point
        /// this far from its neighbour.
        /// </summary>
        private const double MinDistance = 0.001;

        private List<Point> _knots;

        public event Action<double> MinXChanged;
        public event Action<double> MaxXChanged;
        public event Action<double> PowerChanged;

        /// <summary>
        /// Assigned lists are sorted by x.
        /// </summary>
        public List<Point> Knots
        {
            get => _knots;
            set => _knots = value?.OrderBy(p => p.X).ToList();
        }

        public double Power { get; private set; }

        public double Bend
        {
            get
            {
                double black = _knots[0].X;
                double white = _knots[_knots.Count - 1].X;
                double relative = white > black ? (Power - black) / (white - black) : 0.5;
                if (relative <= 0 || relative >= 1)
                {
                    return 1;
                }

                return Math.Log(0.5) / Math.Log(relative);
            }
        }

        public CurveDataModel()
        {
            Power = DefaultPower;
        }

        public void SetDefault()
        {
            _knots = new List<Point> { new Point(0, 0), new Point(1, 1) };
            Power = DefaultPower;
        }

        public bool IsDefault()
        {
            return _knots.Count == 2 && _knots[0] == new Point(0, 0) && _knots[1] == new Point(1, 1)
                   && Power == DefaultPower;
        }

        /// <summary>
        /// Adds a knot at the point, clamped into the unit square, and returns its index.
        /// </summary>
        public int AddKnot(Point point)
        {
            return Place(Clamp(point), () => { });
        }

        /// <summary>
        /// Moves the knot at index to the point, clamped into the unit square, and returns the
        /// index it has after the knots are sorted again.
        /// </summary>
        public int MoveKnotToPoint(int index, Point point)
        {
            return Place(Clamp(point), () => _knots.RemoveAt(index));
        }

        /// <summary>
        /// An inner knot is removed; the first knot goes back to (0,0) and the last to (1,1).
        /// </summary>
        public void ResetKnotAt(int index)
        {
            if (index == 0)
            {
                MoveKnotToPoint(index, new Point(0, 0));
            }
            else if (index == _knots.Count - 1)
            {
                MoveKnotToPoint(index, new Point(1, 1));
            }
            else
            {
                _knots.RemoveAt(index);
            }
        }

        /// <summary>
        /// Moves the black point to x, short of the next knot, and keeps the gray adjuster at its
        /// relative place.
        /// </summary>
        public void SetBlackAdjuster(double x)
        {
            double limit = _knots[1].X - MinDistance;
            SetEnd(0, Math.Max(0, Math.Min(x, limit)));
        }

        /// <summary>
        /// Moves the white point to x, past the previous knot, and keeps the gray adjuster at its
        /// relative place.
        /// </summary>
        public void SetWhiteAdjuster(double x)
        {
            double limit = _knots[_knots.Count - 2].X + MinDistance;
            SetEnd(_knots.Count - 1, Math.Min(1, Math.Max(x, limit)));
        }

        /// <summary>
        /// The gray adjuster is kept inside the black and white points.
        /// </summary>
        public void SetPowerAdjuster(double gray)
        {
            double black = _knots[0].X;
            double white = _knots[_knots.Count - 1].X;
            Power = Math.Max(black + MinDistance, Math.Min(white - MinDistance, gray));
            PowerChanged?.Invoke(Power);
        }

        private void SetEnd(int index, double x)
        {
            double black = _knots[0].X;
            double white = _knots[_knots.Count - 1].X;
            double relative = white > black ? (Power - black) / (white - black) : DefaultPower;

            _knots[index] = new Point(x, _knots[index].Y);
            RaiseEndsChanged(black, white);
            SetPowerAdjuster(_knots[0].X + relative * (_knots[_knots.Count - 1].X - _knots[0].X));
        }

        private int Place(Point point, Action removeOld)
        {
            double black = _knots[0].X;
            double white = _knots[_knots.Count - 1].X;

            removeOld();
            int index = _knots.FindIndex(p => p.X > point.X);
            if (index == -1)
            {
                index = _knots.Count;
            }

            _knots.Insert(index, point);
            RaiseEndsChanged(black, white);

            return index;
        }

        private void RaiseEndsChanged(double black, double white)
        {
            if (_knots[0].X != black)
            {
                MinXChanged?.Invoke(_knots[0].X);
            }

            if (_knots[_knots.Count - 1].X != white)
            {
                MaxXChanged?.Invoke(_knots[_knots.Count - 1].X);
            }
        }

        private static Point Clamp(Point point)
        {
            return new Point(Math.Max(0, Math.Min(1, point.X)), Math.Max(0, Math.Min(1, point.Y)));
        }
    }
}
