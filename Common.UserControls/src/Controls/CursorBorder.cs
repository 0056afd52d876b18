/*
 * Draws a filled, outlined rounded rectangle with a triangular pointer, 20 units wide and 8 high,
 * on its top or bottom edge, behind the content the control hosts. OnRender picks one of two
 * geometry builders by IsTopArrow. Both builders read ActualWidth, ActualHeight, CornerRadius and
 * ArrowStartPosition and trace the outline clockwise as one closed, filled figure.
 */
using System.Windows;
using System.Windows.Media;

namespace Common.UserControls.Controls
{
    public class CursorBorder : System.Windows.Controls.ContentControl
    {
        public static DependencyProperty ArrowStartPositionProperty;
        public static DependencyProperty CornerRadiusProperty;
        public static DependencyProperty IsTopArrowProperty;

        static CursorBorder()
        {
            ArrowStartPositionProperty =
                DependencyProperty.Register("ArrowStartPosition",
                    typeof(double), typeof(CursorBorder),
                    new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));
            CornerRadiusProperty =
                DependencyProperty.Register("CornerRadius",
                    typeof(double), typeof(CursorBorder),
                    new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));
            IsTopArrowProperty =
                DependencyProperty.Register("IsTopArrow",
                    typeof(bool), typeof(CursorBorder),
                    new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
            // This override makes WPF look up a theme style keyed by CursorBorder instead of
            // ContentControl's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CursorBorder),
                new FrameworkPropertyMetadata(typeof(CursorBorder)));
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double ArrowStartPosition
        {
            get => (double)GetValue(ArrowStartPositionProperty);
            set => SetValue(ArrowStartPositionProperty, value);
        }

        public bool IsTopArrow
        {
            get => (bool)GetValue(IsTopArrowProperty);
            set => SetValue(IsTopArrowProperty, value);
        }

        protected override void OnRender(DrawingContext dc)
        {
            StreamGeometry path;
            if (IsTopArrow)
            {
                path = CreateStreamGeometryWithTopArrow();
            }
            else
            {
                path = CreateStreamGeometryWithBottomArrow();
            }

            // The outline is filled with Background and stroked with BorderBrush, using only
            // BorderThickness.Top as the pen width; the other sides of BorderThickness are not
            // used.
            dc.DrawGeometry(Background,
                new Pen(BorderBrush, BorderThickness.Top),
                path);
        }

        /// <summary>
        /// The body starts 8 units down, which leaves room for the pointer above it. For example,
        /// at width 200, CornerRadius 4 and ArrowStartPosition 0, the pointer runs from (90,8) up
        /// to (100,0) and back to (110,8), and the top edge spans x 4 to 196.
        /// </summary>
        private StreamGeometry CreateStreamGeometryWithTopArrow()
        {
            var cornerSize = new Size(CornerRadius, CornerRadius);
            var arrowHeight = 8;

            var topLeft = new Point(CornerRadius, arrowHeight);
            var topRight = new Point(ActualWidth - CornerRadius, arrowHeight);

            // An ArrowStartPosition of 0 means centered, so the tip cannot be placed exactly at x
            // 0. Any other value is used as given for the tip's X.
            var arrowX = ActualWidth / 2;
            if (ArrowStartPosition != 0)
            {
                arrowX = ArrowStartPosition;
            }

            var arrowPoint1 = new Point(arrowX - 10, arrowHeight);
            var arrowPoint2 = new Point(arrowX, 0);
            var arrowPoint3 = new Point(arrowX + 10, arrowHeight);

            var rightTop = new Point(ActualWidth, arrowHeight + CornerRadius);
            var rightBottom = new Point(ActualWidth, ActualHeight - CornerRadius);

            var bottomRight = new Point(CornerRadius, ActualHeight);
            var bottomLeft = new Point(ActualWidth - CornerRadius, ActualHeight);

            var leftBottom = new Point(0, arrowHeight + CornerRadius);
            var leftTop = new Point(0, ActualHeight - CornerRadius);

            var result = new StreamGeometry();
            using (var ctx = result.Open())
            {
                // The path runs along the top edge through the pointer, down the right side,
                // leftward along the bottom and up the left side. Each ArcTo turns a corner as a
                // quarter circle of CornerRadius, and the 45 rotation has no effect because both
                // radii are equal.
                ctx.BeginFigure(topLeft, true, true);
                ctx.PolyLineTo(new PointCollection()
                {
                    arrowPoint1,
                    arrowPoint2,
                    arrowPoint3,
                    topRight
                }, true, true);
                ctx.ArcTo(rightTop, cornerSize, 45, false, SweepDirection.Clockwise, true, true);

                ctx.LineTo(rightBottom, true, true);
                ctx.ArcTo(bottomLeft, cornerSize, 45, false, SweepDirection.Clockwise, true, true);

                ctx.LineTo(bottomRight, true, true);
                ctx.ArcTo(leftTop, cornerSize, 45, false, SweepDirection.Clockwise, true, true);

                ctx.LineTo(leftBottom, true, true);
                ctx.ArcTo(topLeft, cornerSize, 45, false, SweepDirection.Clockwise, true, true);
            }

            // Freezing makes the geometry immutable, so WPF can render it without tracking
            // changes; a new geometry is built on every render.
            result.Freeze();
            return result;
        }

        /// <summary>
        /// Mirrors the top version: the body ends 8 units above the bottom and the pointer hangs
        /// below it. The pointer's points are listed right to left, so the outline, which starts on
        /// the bottom edge, still runs clockwise.
        /// </summary>
        private StreamGeometry CreateStreamGeometryWithBottomArrow()
        {
            var cornerSize = new Size(CornerRadius, CornerRadius);
            var arrowHeight = 8;

            var arrowX = ActualWidth / 2;
            if (ArrowStartPosition != 0)
            {
                arrowX = ArrowStartPosition;
            }

            var bottomRight = new Point(ActualWidth - CornerRadius, ActualHeight - arrowHeight);
            var bottomLeft = new Point(CornerRadius, ActualHeight - arrowHeight);

            var arrowPoint1 = new Point(arrowX + 10, ActualHeight - arrowHeight);
            var arrowPoint2 = new Point(arrowX, ActualHeight);
            var arrowPoint3 = new Point(arrowX - 10, ActualHeight - arrowHeight);

            var leftBottom = new Point(0, ActualHeight - CornerRadius - arrowHeight);
            var leftTop = new Point(0, CornerRadius);

            var topLeft = new Point(CornerRadius, 0);
            var topRight = new Point(ActualWidth - CornerRadius, 0);

            var rightTop = new Point(ActualWidth, CornerRadius);
            var rightBottom = new Point(ActualWidth, ActualHeight - CornerRadius - arrowHeight);

            var result = new StreamGeometry();
            using (var ctx = result.Open())
            {
                ctx.BeginFigure(bottomRight, true, true);
                ctx.PolyLineTo(new PointCollection()
                {
                    arrowPoint1,
                    arrowPoint2,
                    arrowPoint3,
                    bottomLeft
                }, true, true);
                ctx.ArcTo(leftBottom, cornerSize, 45, false, SweepDirection.Clockwise, true, true);

                ctx.LineTo(leftTop, true, true);
                ctx.ArcTo(topLeft, cornerSize, 45, false, SweepDirection.Clockwise, true, true);

                ctx.LineTo(topRight, true, true);
                ctx.ArcTo(rightTop, cornerSize, 45, false, SweepDirection.Clockwise, true, true);

                ctx.LineTo(rightBottom, true, true);
                ctx.ArcTo(bottomRight, cornerSize, 45, false, SweepDirection.Clockwise, true, true);
            }

            result.Freeze();
            return result;
        }
    }
}
