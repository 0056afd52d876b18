/*
 * Slider that remembers its latest Value and hands it to two commands. ChangeValueCommand runs
 * when the left button is released over the slider. PreviewValueChangedCommand runs whenever a
 * binding pushes Value to its source. With a positive UpdateDelayMilliseconds, the preview call is
 * debounced by a timer that restarts on every push; otherwise it runs at once. Double-clicking
 * sets Value back to Default.
 */
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Common.UserControls.Controls.Layers
{
    public class DelaySlider : Slider
    {
        private Timer _delayTimer;
        /// <summary>
        /// The last value reported by the Value change callback; both commands read this field
        /// rather than Value itself.
        /// </summary>
        private double _valueNext;

        /// <summary>
        /// The int default is 0, so no timer exists and previews run immediately until a positive
        /// delay is set.
        /// </summary>
        public static readonly DependencyProperty UpdateDelayMillisecondsProperty = DependencyProperty.Register(nameof(UpdateDelayMilliseconds), typeof(int), typeof(DelaySlider), new FrameworkPropertyMetadata(OnUpdateDelayMillisecondsChanged));
        public static readonly DependencyProperty PreviewValueChangedCommandProperty = DependencyProperty.Register(nameof(PreviewValueChangedCommand), typeof(ICommand), typeof(DelaySlider), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ChangeValueCommandProperty = DependencyProperty.Register(nameof(ChangeValueCommand), typeof(ICommand), typeof(DelaySlider), new UIPropertyMetadata(null));
        public static readonly DependencyProperty DefaultProperty = DependencyProperty.Register(nameof(Default), typeof(double), typeof(DelaySlider), new PropertyMetadata());

        public int UpdateDelayMilliseconds
        {
            get => (int)GetValue(UpdateDelayMillisecondsProperty);
            set => SetValue(UpdateDelayMillisecondsProperty, value);
        }
        
        public ICommand PreviewValueChangedCommand
        {
            get => (ICommand) GetValue(PreviewValueChangedCommandProperty);
            set => SetValue(PreviewValueChangedCommandProperty, value);
        }
        
        public ICommand ChangeValueCommand
        {
            get => (ICommand) GetValue(ChangeValueCommandProperty);
            set => SetValue(ChangeValueCommandProperty, value);
        }
        
        public double Default
        {
            get => (double) GetValue(DefaultProperty);
            set => SetValue(DefaultProperty, value);
        }

        static DelaySlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DelaySlider), new FrameworkPropertyMetadata(typeof(DelaySlider)));
            // Adds a change callback to the inherited Value property, so every change, whether
            // from dragging, keys or bindings, updates _valueNext.
            ValueProperty.OverrideMetadata(typeof(DelaySlider), new FrameworkPropertyMetadata(OnValuePropertyChanged));
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            ChangeValue();
        }

        private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is DelaySlider slider))
            {
                return;
            }
            
            double valueNext = (double) e.NewValue;
            slider.UpdateNextValue(valueNext);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            PreviewMouseDoubleClick += (o, e) => SetDefaultValue();
            // SourceUpdated is raised only for bindings that set NotifyOnSourceUpdated, so the
            // preview command depends on that binding setting.
            SourceUpdated += OnSourceUpdated;
        }

        private static void OnUpdateDelayMillisecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = d as DelaySlider;
            if (slider?._delayTimer != null)
            {
                slider._delayTimer.Dispose();
                slider._delayTimer = null;
            }

            // Values of zero or below create no timer.
            if ((int) e.NewValue > 0)
            {
                slider?.CreateDelayTimer(e, slider);
            }
        }

        private void OnSourceUpdated(object sender, DataTransferEventArgs e)
        {
            if (!ReferenceEquals(e.Property, ValueProperty))
            {
                return;
            }

            OnUpdateValue(false);
        }

        private void SetDefaultValue()
        {
            Value = Default;
        }

        private void ChangeValue()
        {
            ChangeValueCommand?.Execute(_valueNext);
        }

        private void UpdateNextValue(double valueNext)
        {
            _valueNext = valueNext;
        }

        private void OnUpdateValue(bool force = false)
        {
            if (_delayTimer != null)
            {
                // Stop followed by Start restarts the countdown. With a 200 ms delay and pushes at
                // 0, 100 and 150 ms, the command runs once, near 350 ms, with the last value.
                _delayTimer.Stop();
                _delayTimer.Start();
                return;
            }

            PreviewValueChangedCommand?.Execute(_valueNext);
        }

        private void CreateDelayTimer(DependencyPropertyChangedEventArgs e, DelaySlider slider)
        {
            // AutoReset false makes each Start fire the timer only once.
            _delayTimer = new Timer((int) e.NewValue) {AutoReset = false};
            _delayTimer.Elapsed += (sender, args) => { 
                // Elapsed runs on a thread-pool thread, so the command is invoked on the UI thread
                // through the application dispatcher. It reads _valueNext at that moment, not the
                // value from when the timer started.
                Application.Current.Dispatcher.Invoke(() => { slider.PreviewValueChangedCommand?.Execute(slider._valueNext); });
            };
        }
    }
}
