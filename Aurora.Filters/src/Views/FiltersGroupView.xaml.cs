/*
 * The filters panel. A slider previews its value on the image while its thumb is dragged and
 * commits it when the drag ends; any other change of a slider (a click on the track, the keys)
 * commits at once, and a double click restores the default. On a curve, the pointer is handed to
 * the curve's commands as a point of the unit square: a press adds or picks a knot, a double click
 * resets the knot, a move drags it and the release commits. A filter is dragged by its handle and
 * dropped over another filter, or past the last, to reorder the list. A menu entry pointed at
 * previews what it stands for (a LUT file), and closing the LUT menu takes the preview back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Aurora.Filters.ViewModels;
using Aurora.Filters.ViewModels.BaseEffects;
using Common.Filters.DataModels;
using Common.MVVM.DataModels;

namespace Aurora.Filters.Views
{
    public partial class FiltersGroupView : UserControl
    {
        private bool _isSliderDragging;

        public FiltersGroupView()
        {
            InitializeComponent();
        }

        private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = (FrameworkElement)sender;
            var setting = slider.DataContext as BaseEffectViewModel;
            // A value equal to the setting's own came from the binding, not from the user, and so
            // did every value before the slider has loaded: its value rises from 0 to a minimum
            // above 0 while the bindings are set.
            if (setting == null || e.NewValue == setting.Value || !slider.IsLoaded)
            {
                return;
            }

            if (_isSliderDragging)
            {
                setting.PreviewUpdateValueCommand.Execute(e.NewValue);
            }
            else
            {
                setting.UpdateValueCommand.Execute(e.NewValue);
            }
        }

        private void OnSliderDragStarted(object sender, DragStartedEventArgs e)
        {
            _isSliderDragging = true;
        }

        private void OnSliderDragCompleted(object sender, DragCompletedEventArgs e)
        {
            _isSliderDragging = false;
            var slider = (Slider)sender;
            (slider.DataContext as BaseEffectViewModel)?.UpdateValueCommand.Execute(slider.Value);
        }

        private void OnSliderDoubleClick(object sender, MouseButtonEventArgs e)
        {
            (((FrameworkElement)sender).DataContext as BaseEffectViewModel)?.SetDefaultValueCommand.Execute(null);
        }

        private void OnCurveMouseDown(object sender, MouseButtonEventArgs e)
        {
            var canvas = (FrameworkElement)sender;
            var curve = canvas.DataContext as CurveDataViewModel;
            if (curve == null)
            {
                return;
            }

            Point point = GetUnitPoint(canvas, e);
            if (e.ClickCount == 2)
            {
                curve.KnotMouseDoubleClickCommand.Execute(point);
                return;
            }

            curve.ContainerMouseDownCommand.Execute(point);
            canvas.CaptureMouse();
        }

        private void OnCurveMouseMove(object sender, MouseEventArgs e)
        {
            var canvas = (FrameworkElement)sender;
            if (canvas.IsMouseCaptured)
            {
                (canvas.DataContext as CurveDataViewModel)?.ContainerMouseMoveCommand.Execute(GetUnitPoint(canvas, e));
            }
        }

        private void OnCurveMouseUp(object sender, MouseButtonEventArgs e)
        {
            var canvas = (FrameworkElement)sender;
            if (!canvas.IsMouseCaptured)
            {
                return;
            }

            canvas.ReleaseMouseCapture();
            (canvas.DataContext as CurveDataViewModel)?.KnotMouseUpCommand.Execute(GetUnitPoint(canvas, e));
        }

        private void OnMenuEntryMouseEnter(object sender, MouseEventArgs e)
        {
            var entry = ((FrameworkElement)sender).DataContext as CommonMenuItem;
            entry?.PreviewCommand?.Execute(entry);
        }

        private void OnLutMenuClosed(object sender, RoutedEventArgs e)
        {
            (((FrameworkElement)sender).DataContext as LutLoaderViewModel)?.ReturnLutPreviewCommand.Execute();
        }

        private static Point GetUnitPoint(FrameworkElement canvas, MouseEventArgs e)
        {
            Point position = e.GetPosition(canvas);
            return new Point(position.X / canvas.ActualWidth, 1 - position.Y / canvas.ActualHeight);
        }

        private void OnFilterDragHandleMouseMove(object sender, MouseEventArgs e)
        {
            var handle = (FrameworkElement)sender;
            if (e.LeftButton == MouseButtonState.Pressed && handle.DataContext is BaseFilterViewModel filter)
            {
                DragDrop.DoDragDrop(handle, new DataObject(typeof(BaseFilterViewModel), filter), DragDropEffects.Move);
            }
        }

        private void OnFilterDrop(object sender, DragEventArgs e)
        {
            var filter = e.Data.GetData(typeof(BaseFilterViewModel)) as BaseFilterViewModel;
            var panel = DataContext as FiltersGroupViewModel;
            if (filter == null || panel == null || e.Handled)
            {
                return;
            }

            e.Handled = true;
            var movedOver = ((FrameworkElement)sender).DataContext as BaseFilterViewModel;
            panel.MoveFilterCommand.Execute(new ItemsReorderCommandParameters(filter, movedOver));
        }
    }
}
