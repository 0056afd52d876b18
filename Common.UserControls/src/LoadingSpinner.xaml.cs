/*
 * Draws eight gray dots of falling opacity on a circle and turns the whole canvas in 45-degree
 * steps while the control is visible. Init places the dots once and creates the timer. Visibility
 * changes start and stop the timer, and unloading the canvas stops it too. Because the dots are
 * one step apart and each tick turns the canvas by exactly one step, the brightest dot appears to
 * move round the ring.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Common.UserControls
{
    public partial class LoadingSpinner : UserControl
    {
        #region Fields
        private const int EllipsesCount = 8;

        private const double FramesPerSecond = 1.0;
        private DispatcherTimer _animationTimer;

        #endregion Fields

        #region Public ctor
        public LoadingSpinner()
        {
            InitializeComponent();
            Init();
        } 
        #endregion Public ctor

        #region Private methods

        private void Init()
        {
            // Ticks every 100 ms, so eight 45-degree turns make a full circle in 0.8 s.
            _animationTimer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(100)
            };
            
            SetPosition(C0, 0);
            SetPosition(C1, 1);
            SetPosition(C2, 2);
            SetPosition(C3, 3);
            SetPosition(C4, 4);
            SetPosition(C5, 5);
            SetPosition(C6, 6);
            SetPosition(C7, 7);
        }
        
        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // The modulo keeps the angle between 0 and 315, e.g. 315 + 45 gives 0 rather than 360.
            SpinnerRotate.Angle = (SpinnerRotate.Angle + 45)%360;
        }

        private void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            StopSpinning();
        }

        private void ControlVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                StartSpinning();
            }
            else
            {
                StopSpinning();
            }
        }    
        
        private void StartSpinning()
        {
            _animationTimer.Tick += HandleAnimationTick;
            _animationTimer.Start();
        }

        private void StopSpinning()
        {
            _animationTimer.Stop();
            _animationTimer.Tick -= HandleAnimationTick;
        }

        private void SetPosition(Ellipse ellipse, double sequence)
        {
            // Puts the dot's top-left corner on a circle of radius 50 about (50,50). Adding half
            // the 20-unit dot size puts its centre on a circle about (60,60), which is the
            // rotation centre. The step is 2π·1.0/8, or 45 degrees. Sequence 0 gives (50,0) at the
            // top, and sequence 2 gives (0,50) at the left.
            double x1 = (50 + 50 * Math.Sin(Math.PI + sequence * (2 * Math.PI * FramesPerSecond / EllipsesCount)));
            double y1 = (50 + 50 * Math.Cos(Math.PI + sequence * (2 * Math.PI * FramesPerSecond / EllipsesCount)));

            ellipse.SetValue(Canvas.LeftProperty, x1);
            ellipse.SetValue(Canvas.TopProperty, y1);
        }

        #endregion Private methods
    }
}
