/*
 * Shows a see-through copy of a list item while it is dragged. CreateAdorner puts it over the
 * item in the list's adorner layer; OffsetTop moves it up or down from the item's place, and
 * RemoveSelf takes it away when the drag ends.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Common.UserControls.Controls
{
    public class DragAdorner : Adorner
    {
        private readonly AdornerLayer _adornerLayer;
        private readonly Rectangle _itemImage;
        private double _offsetTop;

        private DragAdorner(UIElement draggedItem, AdornerLayer adornerLayer) : base(draggedItem)
        {
            _adornerLayer = adornerLayer;
            _itemImage = new Rectangle
            {
                Width = draggedItem.RenderSize.Width,
                Height = draggedItem.RenderSize.Height,
                Fill = new VisualBrush(draggedItem),
                Opacity = 0.7
            };
            IsHitTestVisible = false;
            AddVisualChild(_itemImage);
        }

        /// <summary>
        /// The copy follows the item when the list scrolls, so the offset a caller sets is counted
        /// from the item's place at that moment.
        /// </summary>
        public double OffsetTop
        {
            get => _offsetTop;
            set
            {
                _offsetTop = value;
                _adornerLayer.Update(AdornedElement);
            }
        }

        public static DragAdorner CreateAdorner(ListBox listBox, ListBoxItem listBoxItem)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(listBox);
            var adorner = new DragAdorner(listBoxItem, adornerLayer);
            adornerLayer.Add(adorner);
            return adorner;
        }

        public void RemoveSelf()
        {
            _adornerLayer.Remove(this);
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(0, _offsetTop));
            return result;
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            return _itemImage;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _itemImage.Measure(constraint);
            return _itemImage.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _itemImage.Arrange(new Rect(_itemImage.DesiredSize));
            return finalSize;
        }
    }
}
