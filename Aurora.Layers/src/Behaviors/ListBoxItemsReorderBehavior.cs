/*
 * Lets the user reorder a ListBox by dragging its items and reports each drop through a command.
 * Setting MoveCommand on a ListBox attaches one instance of this class, which holds the drag
 * state. Setting AllowDragByThisElement on an element inside an item makes that element a drag
 * handle and its ListBoxItem a drop target. Moving the mouse with the left button held records the
 * start point and scroll offset, then starts a Move drag carrying the item's DataContext. During
 * the drag an adorner follows the pointer and the list scrolls near its edges. A drop on an item
 * executes MoveCommand with the dragged and target data.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Aurora.Layers.DataModels;
using Common.Filters.DataModels;
using Common.UserControls.Controls;

namespace Aurora.Layers.Behaviors
{
    public class ListBoxItemsReorderBehavior : DependencyObject
    {
        /// <summary>
        /// The key both for storing the dragged DataContext in the DataObject and for reading it
        /// back on drop; since it is the type's full name, every instance uses the same key.
        /// </summary>
        private readonly string FormatSpecifier = typeof(ListBoxItemsReorderBehavior).FullName;

        /// <summary>
        /// Holds the per-ListBox instance; the static handlers find it by walking up to the
        /// ListBox, so all drag state lives on that instance.
        /// </summary>
        public static readonly DependencyProperty ItemsReorderBehaviorProperty = DependencyProperty.RegisterAttached("ItemsReorderBehavior", typeof(ListBoxItemsReorderBehavior), typeof(ListBoxItemsReorderBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty AllowDragByThisElementProperty =
            DependencyProperty.RegisterAttached("AllowDragByThisElement", typeof(bool), typeof(ListBoxItemsReorderBehavior),
                new PropertyMetadata(false, AllowDragByThisElementPropertyChanged));

        public static readonly DependencyProperty MoveCommandProperty =
            DependencyProperty.RegisterAttached("MoveCommand", typeof(ICommand), typeof(ListBoxItemsReorderBehavior),
                new PropertyMetadata(null, MoveCommandPropertyChanged));

        public static ListBoxItemsReorderBehavior GetItemsReorderBehavior(DependencyObject obj)
        {
            return (ListBoxItemsReorderBehavior)obj.GetValue(ItemsReorderBehaviorProperty);
        }

        public static void SetItemsReorderBehavior(DependencyObject obj, ListBoxItemsReorderBehavior value)
        {
            obj.SetValue(ItemsReorderBehaviorProperty, value);
        }

        public static bool GetAllowDragByThisElement(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowDragByThisElementProperty);
        }

        public static void SetAllowDragByThisElement(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDragByThisElementProperty, value);
        }

        public static ICommand GetMoveCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MoveCommandProperty);
        }

        public static void SetMoveCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(MoveCommandProperty, value);
        }

        private static void MoveCommandPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Clearing the command leaves an existing instance attached; only a non-null value on
            // a ListBox without one creates it, so reassigning keeps the same instance and its
            // drag state.
            if (args.NewValue == null)
            {
                return;
            }

            if (!(sender is ListBox listBox))
            {
                return;
            }

            if (GetItemsReorderBehavior(listBox) != null)
            {
                return;
            }

            var behavior = new ListBoxItemsReorderBehavior();
            SetItemsReorderBehavior(listBox, behavior);
        }

        private static void AllowDragByThisElementPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Setting the flag back to false does not remove handlers added earlier.
            if (!(bool)args.NewValue)
            {
                return;
            }

            if (!(sender is FrameworkElement element))
            {
                return;
            }

            element.MouseMove += DraggingElementPreviewMouseMove;
            element.PreviewMouseDown += DraggingElementPreviewMouseDown;
            element.AllowDrop = true;
            // The containing ListBoxItem is looked up on Loaded, once the element sits in the
            // item's tree, and the Drop handler is attached there.
            element.Loaded += DraggingElementLoaded;
        }

        private static void DraggingElementLoaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is UIElement element))
            {
                return;
            }

            ListBoxItem parent = FindParent<ListBoxItem>(element);
            if (parent == null)
            {
                return;
            }

            // The drop handler sits on the item rather than on the handle, so a drop anywhere on
            // the item counts.
            parent.Drop -= Parent_Drop;
            parent.Drop += Parent_Drop;
        }

        private static void Parent_Drop(object sender, DragEventArgs e)
        {
            if (!(sender is ListBoxItem parent))
            {
                return;
            }

            ListBox list = FindParent<ListBox>(parent);
            if (list == null)
            {
                return;
            }

            ListBoxItemsReorderBehavior behavior = GetItemsReorderBehavior(list);

            // EndDrop gets the item as sender and uses it to find both the target data and the
            // ListBox.
            behavior?.EndDrop(parent, e);
        }

        private static void DraggingElementPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is UIElement element))
            {
                return;
            }

            ListBox parent = FindParent<ListBox>(element);
            if (parent == null)
            {
                return;
            }

            ListBoxItemsReorderBehavior behavior = GetItemsReorderBehavior(parent);
            if (behavior == null)
            {
                return;
            }

            behavior._drag = false;
            behavior.InitDrag(parent, e);
        }

        private static void DraggingElementPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            if (!(sender is UIElement element))
            {
                return;
            }

            ListBox parent = FindParent<ListBox>(element);
            if (parent == null)
            {
                return;
            }

            ListBoxItemsReorderBehavior behavior = GetItemsReorderBehavior(parent);
            if (behavior == null)
            {
                return;
            }

            // InitDrag ignores calls while a drag is tracked, so only the first qualifying press or
            // move records the start point; BeginDrag then decides whether the pointer has moved far
            // enough.
            behavior.InitDrag(parent, e);
            behavior.BeginDrag(sender, e);
        }

        /// <summary>
        /// Pointer positions within 60 pixels of the list's top or bottom scroll it by 20 pixels on
        /// each drag-over event.
        /// </summary>
        private const double ScrollingTolerancePixels = 60;
        private const double ScrollingOffsetPixels = 20;

        /// <summary>
        /// Start point relative to the ListBox and the scroll offset at that moment; both stay
        /// fixed while _drag is true and feed the adorner offset in ListDragOver.
        /// </summary>
        private Point _dragStartPoint;
        private bool _drag;
        private double _dragStartVerticalOffset;
        private DragAdorner _dragAdorner;

        private void InitDrag(ListBox parent, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            if (_drag)
            {
                return;
            }

            this._dragStartPoint = e.GetPosition(parent);

            // Without a ScrollViewer the start point is still stored but _drag stays false, so the
            // next move records it again.
            ScrollViewer scroller = GetFirstVisualChild<ScrollViewer>(parent);
            if (scroller == null)
            {
                return;
            }

            this._dragStartVerticalOffset = scroller.VerticalOffset;

            this._drag = true;
        }

        private void BeginDrag(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // This position is taken relative to the ListBox; unless it differs from the
            // start point by at least the system minimum drag distance on one axis, no drag
            // begins.
            Point position = e.GetPosition(FindParent<ListBox>((DependencyObject)sender));
            Vector diff = this._dragStartPoint - position;
            if (Math.Abs(diff.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(diff.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            ListBoxItem lbi = FindParent<ListBoxItem>((DependencyObject)e.OriginalSource);
            if (lbi == null)
            {
                return;
            }

            ListBox lb = FindParent<ListBox>(lbi);
            if (lb == null)
            {
                return;
            }

            // Only a focused item can be dragged.
            if (!lbi.IsFocused)
            {
                return;
            }

            this._dragAdorner = DragAdorner.CreateAdorner(lb, lbi);

            lb.PreviewDragOver += ListDragOver;

            var data = new DataObject(FormatSpecifier, lbi.DataContext);
            // DoDragDrop blocks until the drop completes or is cancelled, so the unhooking and
            // adorner removal below run after the whole drag.
            DragDrop.DoDragDrop(lbi, data, DragDropEffects.Move);
            this._drag = false;

            lb.PreviewDragOver -= ListDragOver;
            lb.Drop -= EndDrop;

            this._dragAdorner.RemoveSelf();
        }

        private void EndDrop(object sender, DragEventArgs e)
        {
            // Cleared first, so the next press can record a new start point even when this drop is
            // rejected below.
            this._drag = false;
            if (!(sender is UIElement dropTargetUi))
            {
                return;
            }

            // When the sender is not a ListBoxItem, the target data is null and the command
            // receives it as is.
            ListBoxItem dropTargetLbi = dropTargetUi as ListBoxItem;

            ListBox parent = FindParent<ListBox>(dropTargetUi);
            if (parent == null)
            {
                return;
            }

            // Data dragged from elsewhere lacks this format and yields null, so such a drop is
            // ignored.
            object sourceData = e.Data.GetData(FormatSpecifier);
            if (sourceData == null)
            {
                return;
            }

            object targetData = dropTargetLbi?.DataContext;

            var commandParameters = new ItemsReorderCommandParameters(sourceData, targetData);
            ICommand moveCommand = GetMoveCommand(parent);
            // Example: dropping the item whose DataContext is layer A onto layer C's item sends
            // ItemsReorderCommandParameters(A, C) to the list's MoveCommand; nothing happens when
            // no command is set.
            moveCommand?.Execute(commandParameters);
        }

        private void ListDragOver(object sender, DragEventArgs args)
        {
            if (!(sender is FrameworkElement parent))
            {
                return;
            }

            Point dragPosition = args.GetPosition(parent);

            double verticalPos = dragPosition.Y;
            double scrollOffsetDelta = 0;

            ScrollViewer scroller = GetFirstVisualChild<ScrollViewer>(parent);
            if (scroller != null)
            {
                // Example: with ActualHeight 300, a position of 30 scrolls up 20 pixels, 270
                // scrolls down 20, and anything from 60 to 240 leaves the offset alone.
                if (verticalPos < ScrollingTolerancePixels)
                {
                    scroller.ScrollToVerticalOffset(scroller.VerticalOffset - ScrollingOffsetPixels);
                }
                else if (verticalPos > parent.ActualHeight - ScrollingTolerancePixels)
                {
                    scroller.ScrollToVerticalOffset(scroller.VerticalOffset + ScrollingOffsetPixels);
                }

                scrollOffsetDelta = scroller.VerticalOffset - this._dragStartVerticalOffset;
            }

            if (this._dragAdorner != null)
            {
                // Example: start Y 100, pointer now at 150 and the list scrolled 40 further since
                // the start gives an offset of 150 - 100 + 40 = 90.
                this._dragAdorner.OffsetTop = verticalPos - this._dragStartPoint.Y + scrollOffsetDelta;
            }
        }

        private static T FindParent<T>(DependencyObject current)
            where T : DependencyObject
        {
            while (true)
            {
                // The starting object is tested first, so an object already of type T returns
                // itself.
                if (current is T dependencyObject)
                {
                    return dependencyObject;
                }

                current = GetParentObject(current);
                if (current == null)
                {
                    break;
                }
            }

            return null;
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            // Content elements are not in the visual tree, so their parent comes from
            // ContentOperations and then from the logical parent.
            if (child is ContentElement contentElement)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                {
                    return parent;
                }

                return !(contentElement is FrameworkContentElement fce) ? null : fce.Parent;
            }

            // The logical parent is preferred; elements without one fall through to the visual
            // parent.
            if (child is FrameworkElement frameworkElement)
            {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null)
                {
                    return parent;
                }
            }

            return VisualTreeHelper.GetParent(child);
        }

        private static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
            {
                return null;
            }

            // Depth-first: each child is tested, then its whole subtree, before the next sibling,
            // so the first match in that order is returned, not necessarily the shallowest one.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                if (child is T dependencyObject)
                {
                    return dependencyObject;
                }

                T childOfChild = GetFirstVisualChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }
    }
}
