/*
 * Makes a ListBox scroll sideways: the mouse wheel moves its inner ScrollViewer horizontally, and
 * after a selection the item after the selected one is brought into view, or the view goes to the
 * right end when the last item is chosen. Handlers are added on attach and removed on detach, and
 * the ScrollViewer is searched for once and then cached.
 */
using Common.MVVM.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.PresetsList.Behaviors
{
    public class PresetListBoxBehavior : Behavior<ListBox>
    {
        private ScrollViewer _associateScroll;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += PreviewOnMouseWheel;
            AssociatedObject.SelectionChanged += OnSelectionChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= PreviewOnMouseWheel;
            AssociatedObject.SelectionChanged -= OnSelectionChanged;
            base.OnDetaching();
        }

        private ScrollViewer GetAssociateScroll(ListBox list)
        {
            // Cached after the first successful search; a null result means the search runs again
            // next time.
            _associateScroll = _associateScroll ?? UIHelper.FindChild<ScrollViewer>(list);
            return _associateScroll;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            var list = (sender as ListBox);
            // Deferred through the dispatcher so that the layout for the new selection exists
            // before scrolling.
            list.Dispatcher.BeginInvoke(new Action(() =>
            {
                list.UpdateLayout();
                if (list.SelectedItem != null)
                {
                    var scroll = GetAssociateScroll(list);
                    int currentIndex = list.SelectedIndex;
                    // Bringing the selected item and then the next one into view leaves one item
                    // visible ahead; the UpdateLayout calls let each ScrollIntoView work from
                    // current positions.
                    if (currentIndex >= 0 && currentIndex < list.Items.Count - 1)
                    {
                        list.UpdateLayout();
                        list.ScrollIntoView(list.SelectedItem);
                        list.UpdateLayout();
                        list.ScrollIntoView(list.Items[currentIndex + 1]);
                    }

                    if (currentIndex == list.Items.Count - 1)
                    {
                        scroll?.ScrollToRightEnd();
                    }
                }
            }));
        }

        private void PreviewOnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!(sender is ListBox list))
            {
                return;
            }
            var scroll = GetAssociateScroll(list);
            // The wheel delta is subtracted from the horizontal offset, so a positive delta moves
            // left. The event is not marked handled, so the ListBox still receives it.
            scroll?.ScrollToHorizontalOffset(_associateScroll.ContentHorizontalOffset - e.Delta);
        }
    }
}
