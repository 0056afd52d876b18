/*
 * Edits a tone curve for one colour channel. Knots in a unit square are shown as draggable dots,
 * and a spline through them is drawn as a polyline; black, gray and white adjusters move the end
 * knots and the curve's power. Mouse commands add, drag and reset knots on an inner
 * CurveDataModel. RenderCurve then rebuilds the dots and path, and WriteDataToModel flattens the
 * state into the shared OptionalDataModel. During a drag the model gets preview updates, and on
 * release or an adjuster change it gets a full update; outside changes or resets are read back
 * through ReadDataFromModel or SetDefaultValues.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Prism.Commands;
using Common.Filters.Helpers;
using Aurora.Filters.Models.Effects;
using Aurora.Filters.ViewModels.Filters.CurvesHelpers;
using Common.MVVM;
using Common.Infrastructure.Enums;
using Common.Core.Interfaces;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    public class CurveDataViewModel : ObservableItem
    {
        #region Notification Properties

        public Color Color { get; private set; }

        public HistogramEnum HistogramType { get; private set; }

        public ObservableCollection<ObservablePoint> VisiblePoints
        {
            get => _visiblePoints;
            set
            {
                _visiblePoints = value;
                RaisePropertyChanged(() => VisiblePoints);
            }
        }

        /// <summary>
        /// The setter never writes _gray itself; the new value reaches _gray and its notification
        /// through OnPowerChanged, which is hooked to the data model's PowerChanged event. Black
        /// and White work the same way through the MinX and MaxX events.
        /// </summary>
        public double Gray
        {
            get => _gray;
            set
            {
                _data.SetPowerAdjuster(value);
                Update();

                RenderCurve();
            }
        }

        public double Black
        {
            get => _black;
            set
            {
                _data.SetBlackAdjuster(value);
                Update();

                RenderCurve();
            }
        }

        public double White
        {
            get => _white;
            set
            {
                _data.SetWhiteAdjuster(value);
                Update();

                RenderCurve();
            }
        }

        public Point StartPoint
        {
            get => _startPoint;
            set
            {
                _startPoint = value;
                RaisePropertyChanged(() => StartPoint);
            }
        }

        public PathSegmentCollection LineSegments
        {
            get => _lineSegments;
            set
            {
                _lineSegments = value;
                RaisePropertyChanged(() => LineSegments);
            }
        }

        public bool IsChanged
        {
            get => _isChanged;
            private set
            {
                _isChanged = value;
                RaisePropertyChanged(() => IsChanged);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Every mouse command takes a point in the curve's unit square, not in pixels: hit-testing
        /// compares it directly with knot coordinates, and AddKnot and MoveKnotToPoint receive it
        /// unchanged.
        /// </summary>
        public DelegateCommand<Point?> ContainerMouseMoveCommand { get; set; }

        public DelegateCommand<Point?> ContainerMouseDownCommand { get; set; }

        public DelegateCommand<Point?> KnotMouseDownCommand { get; set; }

        public DelegateCommand<Point?> KnotMouseUpCommand { get; set; }

        public DelegateCommand<Point?> KnotMouseDoubleClickCommand { get; set; }

        #endregion

        #region Fields

        protected OptionalDataModel _model;
        protected CurveDataModel _data;

        private uint _parentID;

        private double _displayWidth;
        private double _displayHeight;

        private double _gray = 0.5;
        private double _black;
        private double _white = 1;

        private Point _startPoint;
        private PathSegmentCollection _lineSegments;

        private ObservableCollection<ObservablePoint> _visiblePoints;

        /// <summary>
        /// Index into _data.Knots of the knot being dragged, or -1 when no drag is active; mouse
        /// moves do nothing while it is -1.
        /// </summary>
        private int _draggingKnotIndex = -1;

        private bool _isChanged;

        #endregion

        #region .ctor

        /// <summary>
        /// The data model's events are hooked before ReadDataFromModel runs, so any adjuster change
        /// raised while loading already reaches the Black, White and Gray fields. The display size
        /// fixed here scales every knot and spline point.
        /// </summary>
        public CurveDataViewModel(OptionalDataModel model, Color color, HistogramEnum histogramType,
            double displayWidth, double displayHeight)
        {
            _model = model;
            _data = new CurveDataModel();
            _data.MinXChanged += OnMinXChanged;
            _data.MaxXChanged += OnMaxXChanged;
            _data.PowerChanged += OnPowerChanged;

            Color = color;

            _displayWidth = displayWidth;
            _displayHeight = displayHeight;

            _parentID = _model.ParentFilter.GetDTO().ID;

            HistogramType = histogramType;

            ContainerMouseMoveCommand = new DelegateCommand<Point?>(ContainerMouseMoveCommandExecute);
            ContainerMouseDownCommand = new DelegateCommand<Point?>(ContainerMouseDownCommandExecute);
            KnotMouseDownCommand = new DelegateCommand<Point?>(KnotMouseDownCommandExecute);
            KnotMouseUpCommand = new DelegateCommand<Point?>(KnotMouseUpCommandExecute);
            KnotMouseDoubleClickCommand = new DelegateCommand<Point?>(KnotMouseDoubleClickCommandExecute);

            // Outside changes re-read the flat float list, while a reset restores defaults and
            // clears IsChanged.
            _model.OptionalDataChanged += () => { NotifyValueChanged(); };
            _model.OptionalDataReset += () => { NotifyValueReset(); };

            ReadDataFromModel();
        }

        #endregion

        #region Private methods

        private void OnMinXChanged(double newX)
        {
            _black = newX;
            RaisePropertyChanged(() => Black);
        }

        private void OnMaxXChanged(double newX)
        {
            _white = newX;
            RaisePropertyChanged(() => White);
        }

        private void OnPowerChanged(double power)
        {
            _gray = power;
            RaisePropertyChanged(() => Gray);
        }

        /// <summary>
        /// Resets the data model, then copies its power into _gray, puts black at 0 and white at 1,
        /// and raises all three notifications before redrawing.
        /// </summary>
        private void SetDefaultValues()
        {
            _data.SetDefault();

            _gray = _data.Power;
            _black = 0;
            _white = 1;

            RaisePropertyChanged(() => Gray);
            RaisePropertyChanged(() => Black);
            RaisePropertyChanged(() => White);

            RenderCurve();

            IsChanged = false;
        }

        private void SetIsChanged()
        {
            IsChanged = !_data.IsDefault();
        }

        private void ReadDataFromModel()
        {
            // The expected layout is the gray value followed by x,y pairs. For example, [0.5, 0,
            // 0, 1, 1] gives gray 0.5 and knots (0,0) and (1,1). Fewer than five values means
            // fewer than two knots, so defaults are used.
            List<float> floats = _model.OptionalData as List<float>;

            if (floats == null || floats.Count < 5)
            {
                //значение не заполнено или не верное
                SetDefaultValues();
                RenderCurve();
                return;
            }

            var gray = floats[0];
            List<Point> knots = new List<Point>();
            // The loop stops once fewer than two values remain, so an odd trailing value is
            // ignored. Each coordinate is clamped into 0..1, so 1.2 becomes 1 and -0.1 becomes 0.
            for (int i = 1; i < floats.Count - 1; i += 2)
            {
                Point point = new Point(floats[i], floats[i + 1]);

                point.X = Math.Max(0, Math.Min(point.X, 1));
                point.Y = Math.Max(0, Math.Min(point.Y, 1));

                knots.Add(point);
            }

            // When the gray value and knots match what is already held, nothing is redrawn.
            // AreEqual compares the lists with Except, so knot order does not affect the result.
            if (_data.Knots != null && gray == _gray && _data.Knots.Count == knots.Count && AreEqual(_data.Knots, knots))
            {
                return;
            }

            _data.Knots = knots;
            // Black and white follow the x of the first and last knot; knots at x 0.1 and 0.9 give
            // black 0.1 and white 0.9.
            SetWhiteBlack();

            if (gray != _gray)//check after setting Knots
            {
                _data.SetPowerAdjuster(gray);
                SetIsChanged();
            }

            RenderCurve();
        }

        private void SetWhiteBlack()
        {
            if (_data.Knots == null)
            {
                return;
            }

            if (_data.Knots.Count <= 1)
            {
                return;
            }
            _black = _data.Knots[0].X;
            _white = _data.Knots[_data.Knots.Count - 1].X;
        }

        /// <summary>
        /// Writes gray and then the x and y of every knot as floats, the same layout
        /// ReadDataFromModel reads. By default the list goes in through
        /// UpdateOptionalDataWithoutRaisingEvent; only with updateViewModel true is it assigned to
        /// OptionalData.
        /// </summary>
        private void WriteDataToModel(bool updateViewModel = false)
        {
            List<float> floats = new List<float>();
            floats.Add((float)_gray);
            foreach (var knot in _data.Knots)
            {
                floats.Add((float)knot.X);
                floats.Add((float)knot.Y);
            }

            if (updateViewModel)
            {
                _model.OptionalData = floats;
            }
            else
            {
                _model.UpdateOptionalDataWithoutRaisingEvent(floats);
            }
        }

        // When raise OptionalDataReset event
        private void NotifyValueReset()
        {
            SetDefaultValues();
        }

        // When raise OptionalDataChanged event
        private void NotifyValueChanged()
        {
            ReadDataFromModel();
        }

        /// <summary>
        /// Builds a fresh dot collection in which each dot's Index equals its knot's position, then
        /// recomputes the whole spline. StartPoint is set to the first spline point so the path
        /// begins where the polyline does, and IsChanged is refreshed last.
        /// </summary>
        private void RenderCurve()
        {
            ObservableCollection<ObservablePoint> newVisiblePoints =
                new ObservableCollection<ObservablePoint>();

            int i = 0;
            foreach (Point knot in _data.Knots)
            {
                ObservablePoint visiblePoint = new ObservablePoint(
                    knot.X, knot.Y,
                    _displayWidth, _displayHeight);
                visiblePoint.Index = i++;
                newVisiblePoints.Add(visiblePoint);
            }

            VisiblePoints = newVisiblePoints;

            List<Point> splinePoints = CalculateSpline(_data.Knots, _data.Bend);
            LineSegments = GetPolyLineSegments(splinePoints);

            StartPoint = MapPointToContainer(splinePoints[0]);

            SetIsChanged();
        }

        private void RenderKnotAtIndex(int index)
        {
            Point knot = _data.Knots[index];

            VisiblePoints[index].MoveTo(knot);
            List<Point> splinePoints = CalculateSpline(_data.Knots, _data.Bend);
            LineSegments = GetPolyLineSegments(splinePoints);

            if (index == 0)
            {
                StartPoint = MapPointToContainer(splinePoints[0]);
            }

            SetIsChanged();
        }


        /// <summary>
        /// The curve is shaped by the data model's Bend, passed to SplineHelper as a power
        /// function.
        /// </summary>
        private List<Point> CalculateSpline(List<Point> points, double power)
        {
            return SplineHelper.CreatePreparedSplineCurve(points, 1000, SplineHelper.PowerFunction(power));
        }

        private PathSegmentCollection GetPolyLineSegments(List<Point> splinePoints)
        {
            PathSegmentCollection segments = new PathSegmentCollection();

            List<Point> pointsInContainer = new List<Point>();

            foreach (Point point in splinePoints)
            {
                pointsInContainer.Add(MapPointToContainer(point));
            }

            PathSegment segment = new PolyLineSegment(pointsInContainer, true);
            segments.Add(segment);

            return segments;
        }

        /// <summary>
        /// Returns the first knot lying within 9 pixels of the unit-square point on both axes, or
        /// -1 when none does. For example, with width 300, knot x 0.5 and point x 0.52 are 0.02 ×
        /// 300 = 6 pixels apart, a hit if y is close too.
        /// </summary>
        private int GetKnotIndexFromPoint(Point point)
        {
            int i = 0;
            foreach (Point knot in _data.Knots)
            {
                if (Math.Abs(point.X - knot.X) * _displayWidth < 9
                    && Math.Abs(point.Y - knot.Y) * _displayHeight < 9)
                {
                    return i;
                }
                i++;
            }

            return -1;
        }


        /// <summary>
        /// Scales a unit-square point to container pixels and flips y so higher values sit nearer
        /// the top. At 300 by 200, (0.25, 0.75) maps to (75, 50).
        /// </summary>
        private Point MapPointToContainer(Point point)
        {
            return new Point(point.X * _displayWidth, (1 - point.Y) * _displayHeight);
        }

        #endregion

        #region Command methods

        private void ContainerMouseMoveCommandExecute(Point? point)
        {
            if (point is null)
            {
                return;
            }

            if (_draggingKnotIndex == -1)
            {
                return;
            }

            // MoveKnotToPoint returns the knot's index after the move, and that replaces the
            // tracked one so later moves keep addressing the same knot.
            _draggingKnotIndex = _data.MoveKnotToPoint(_draggingKnotIndex, point.Value);

            PreviewUpdate();
        }

        private void ContainerMouseDownCommandExecute(Point? point)
        {
            if (point is null)
            {
                return;
            }

            // A press on an existing knot starts dragging it. A press on empty space adds a knot
            // there and drags it, unless ten knots already exist.
            _draggingKnotIndex = GetKnotIndexFromPoint(point.Value);
            if (_draggingKnotIndex == -1)
            {
                //do not allow CountPoints > 10
                if (_data.Knots.Count >= 10)
                {
                    return;
                }

                _draggingKnotIndex = _data.AddKnot(point.Value);

                PreviewUpdate();
            }
        }

        private void KnotMouseDownCommandExecute(Point? point)
        {
            if (point is null)
            {
                return;
            }

            _draggingKnotIndex = GetKnotIndexFromPoint(point.Value);
        }

        private void KnotMouseUpCommandExecute(Point? point)
        {
            if (point is null)
            {
                return;
            }

            // Releasing commits the drag: Update sends a full value change after the preview
            // updates sent while moving.
            _draggingKnotIndex = -1;
            Update();
        }

        private void KnotMouseDoubleClickCommandExecute(Point? point)
        {
            if (point is null)
            {
                return;
            }

            // Double-clicking a knot passes it to ResetKnotAt and commits; double-clicks away from
            // every knot are ignored.
            int index = GetKnotIndexFromPoint(point.Value);
            if (index == -1)
            {
                return;
            }

            _data.ResetKnotAt(index);

            Update();
        }

        #endregion

        #region Update methods

        /// <summary>
        /// The order matters: the curve is redrawn and the flattened data stored before the model
        /// is asked to update, so the update sees the new knots. PreviewUpdate follows the same
        /// steps but passes the stored data to PreviewUpdateValue instead.
        /// </summary>
        private void Update()
        {
            RenderCurve();
            WriteDataToModel();
            _model.UpdateValue();
        }

        private void PreviewUpdate()
        {
            RenderCurve();
            WriteDataToModel();
            _model.PreviewUpdateValue(_model.OptionalData);
        }

        #endregion

        #region Help methods

        private static bool AreEqual(List<Point> a, List<Point> b)
        {
            var aNotB = a.Except(b).ToList();
            var bNotA = b.Except(a).ToList();

            return !aNotB.Any() && !bNotA.Any();
        }

        #endregion

        #region Curve buttons

        /// <summary>
        /// Moves an end knot to its corner through SetCurvePoints, which keeps gray at the same
        /// relative place between black and white.
        /// </summary>
        public void ResetBlack()
        {
            SetCurvePoints(0, new Point(0, 0));
        }

        public void ResetWhite()
        {
            SetCurvePoints(_data.Knots.Count - 1, new Point(1, 1));
        }

        public void ResetGray()
        {
            // Puts gray midway between the ends; black 0.2 and white 0.8 give 0.5.
            Gray = (Black + White) / 2;
        }

        private void SetCurvePoints(int pointIndex, Point point)
        {
            // When white equals gray the ratio below would divide by zero, so only the given knot
            // is moved to its point and Gray is not assigned.
            if (White == Gray)
            {
                _data.MoveKnotToPoint(pointIndex, point);
                Update();
                return;
            }

            // The ratio records where gray sits between black and white: black 0.2, gray 0.5,
            // white 0.8 give 1. If moving the first knot to (0,0) leaves Black at 0, gray becomes
            // (0 + 1 × 0.8) / 2 = 0.4, still midway.
            double ratio = (Gray - Black) / (White - Gray);

            _data.MoveKnotToPoint(pointIndex, point);
            Gray = (Black + ratio * White) / (ratio + 1);
        }

        #endregion
    }
}
