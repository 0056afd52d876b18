/*
 * Shows a row of RatingControlItem elements in ItemsControl and keeps the bindable Rating in step
 * with item clicks and left-button drags. The mouse handlers and item clicks change only the
 * private _currentRating, which sets each item's IsSelected. On button release or item click,
 * RaiseRatingValueChangedByMouse copies that value into Rating and fires
 * RatingChangedByMouseLeftButton. Setting Rating from outside works the other way, through
 * RatingPropertyChanged. Image source changes are pushed into every existing item, and a change of
 * RatingItemsCount rebuilds the whole item list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.UserControls.Controls.RatingControl
{
    /// <summary>
    /// Логика взаимодействия для RatingControl.xaml
    /// </summary>
    public partial class RatingControl
    {
        /// <summary>
        /// Raised only after a mouse action has actually changed Rating; the sender and arguments
        /// are those of the button release or item click that caused it.
        /// </summary>
        public event EventHandler RatingChangedByMouseLeftButton;

        /// <summary>
        /// Defaults to true; when false, unselected items are hidden and only the selected ones
        /// stay visible.
        /// </summary>
        public static readonly DependencyProperty IsDisabledItemsVisibleProperty =
            DependencyProperty.Register(nameof(IsDisabledItemsVisible), typeof(bool), typeof(RatingControl), new PropertyMetadata(true,DisabledItemsVisiblePropertyChanged));

        public static readonly DependencyProperty DisabledImageSourceProperty =
            DependencyProperty.Register(nameof(DisabledImageSource), typeof(ImageSource), typeof(RatingControl), new UIPropertyMetadata(null,DisabledImageSourcePropertyChanged));
        
        public static readonly DependencyProperty EnabledImageSourceProperty =
            DependencyProperty.Register(nameof(EnabledImageSource), typeof(ImageSource), typeof(RatingControl), new UIPropertyMetadata(null,EnabledImageSourcePropertyChanged));
        
        /// <summary>
        /// Changing this from code or a binding reselects the items without raising
        /// RatingChangedByMouseLeftButton.
        /// </summary>
        public static readonly DependencyProperty RatingProperty =
            DependencyProperty.Register(nameof(Rating), typeof(int), typeof(RatingControl), new UIPropertyMetadata(0,RatingPropertyChanged));

        /// <summary>
        /// Defaults to five items; every change discards all items and creates new ones.
        /// </summary>
        public static readonly DependencyProperty RatingItemsCountProperty =
            DependencyProperty.Register(nameof(RatingItemsCount), typeof(int), typeof(RatingControl), new UIPropertyMetadata(5,ImagesCountPropertyChanged));

        private bool _isLeftMouseButtonPressed;

        /// <summary>
        /// The rating the items currently show; during a drag it runs ahead of Rating until the
        /// button is released.
        /// </summary>
        private int _currentRating;

        /// <summary>
        /// Cleared on press and set again by every mouse move, so the first move after a press
        /// never changes the rating; only later moves while the button is held do.
        /// </summary>
        private bool _needSetRatingByMousePosition;

        /// <summary>
        /// The rating shown when the left button was last pressed, used by item clicks so that a
        /// drag during the press does not count as the current rating.
        /// </summary>
        private int? _ratingOnPress;

        public RatingControl()
        {
            InitializeComponent();
            Init();
        }

        public bool IsDisabledItemsVisible
        {
            get => (bool)GetValue(IsDisabledItemsVisibleProperty);
            set => SetValue(IsDisabledItemsVisibleProperty, value);
        }

        public ImageSource DisabledImageSource
        {
            get => (ImageSource)GetValue(DisabledImageSourceProperty);
            set => SetValue(DisabledImageSourceProperty, value);
        }
        
        public ImageSource EnabledImageSource
        {
            get => (ImageSource)GetValue(EnabledImageSourceProperty);
            set => SetValue(EnabledImageSourceProperty, value);
        }
        
        public int Rating
        {
            get => (int)GetValue(RatingProperty);
            set => SetValue(RatingProperty, value);
        }
        
        public int RatingItemsCount
        {
            get => (int)GetValue(RatingItemsCountProperty);
            set => SetValue(RatingItemsCountProperty, value);
        }

        private static void RatingPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is RatingControl ratingControl && args.NewValue is int newRating)
            {
                ratingControl.SetRating(newRating);
                // Visibility is rechecked because the selected set has just changed and unselected
                // items may need hiding.
                SetDisabledItemsVisibility(ratingControl, ratingControl.IsDisabledItemsVisible);
            }
        }

        private static void ImagesCountPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is RatingControl ratingControl && args.NewValue is int countOfItems)
            {
                ratingControl.CreateRatingItems(countOfItems);
            }
        }

        private static void EnabledImageSourcePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var ratingControlItems = GetRatingControlItems(dependencyObject as RatingControl);
            
            foreach (var ratingControlItem in ratingControlItems)
            {
                // Existing items get the new image here; items created later receive it through
                // CreateRatingItems.
                ratingControlItem.CheckedImageSource = args.NewValue as ImageSource;
            }
        }
        
        private static void DisabledImageSourcePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var ratingControlItems = GetRatingControlItems(dependencyObject as RatingControl);
            
            foreach (var ratingControlItem in ratingControlItems)
            {
                ratingControlItem.UncheckedImageSource = args.NewValue as ImageSource;
            }
        }
        
        private static void DisabledItemsVisiblePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue is bool isDisabledItemsVisible)
            {
                var ratingControl = dependencyObject as RatingControl;

                if (ratingControl != null)
                {
                    SetDisabledItemsVisibility(ratingControl, isDisabledItemsVisible);
                }    
            }
        }

        private static void SetDisabledItemsVisibility(RatingControl ratingControl, bool isDisabledItemsVisible)
        {
            var ratingControlItems = GetRatingControlItems(ratingControl);
            
            foreach (var ratingControlItem in ratingControlItems)
            {
                // Hidden rather than Collapsed keeps each item's layout slot, so the remaining
                // items do not shift position.
                var visibility = ratingControlItem.IsSelected || isDisabledItemsVisible ? Visibility.Visible : Visibility.Hidden;
                ratingControlItem.Visibility = visibility;
            }
        }

        /// <summary>
        /// Returns an empty list for a null control, so the static callbacks can loop without a
        /// null check.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<RatingControlItem> GetRatingControlItems(RatingControl ratingControl)
        {
            if (ratingControl == null)
            {
                return new System.Collections.Generic.List<RatingControlItem>();
            }

            return ratingControl.ItemsControl.Items.OfType<RatingControlItem>();
        }

        private void Init()
        {
            // Tunnelling preview events reach this control before any child item, so presses and
            // releases over the items are still tracked.
            PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            PreviewMouseMove += OnPreviewMouseMove;
            PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
            // Builds the initial items from RatingItemsCount's default of five; the image sources
            // are still null at this point and reach the items later through their change
            // callbacks.
            CreateRatingItems(RatingItemsCount);
        }
        
        private void OnPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_isLeftMouseButtonPressed && _needSetRatingByMousePosition)
            {
                // The position is relative to this control, because sender is the control the
                // handler is attached to.
                var mouseXPosInControl = e.GetPosition(sender as Control).X;
                SetRatingByMousePosition(mouseXPosInControl);
            }

            _needSetRatingByMousePosition = true;
        }
        
        private void SetRatingByMousePosition(double mouseXPos)
        {
            int newRating;

            // A position left of the control gives 0 and one right of it gives the full item
            // count, so dragging outside the control clamps the rating.
            if (mouseXPos < 0)
            {
                newRating = 0;
            }
            else if (mouseXPos > ActualWidth)
            {
                newRating = ItemsControl.Items.Count;
            }
            else
            {
                newRating = GetRatingByMouseXPosition(mouseXPos);
            }
            
            SetRating(newRating);
        }
        
        private int GetRatingByMouseXPosition(double mouseXPos)
        {
            // Each item is taken as an equal share of the width. With a width of 100 and five
            // items the step is 20, so x = 45 gives 45 / 20 = 2 after truncation, plus 1, which is
            // rating 3.
            double ratingStep = ActualWidth / ItemsControl.Items.Count;

            return (int)(mouseXPos / ratingStep) + 1;
        }
        
        private void SetRating(int rating)
        {
            // Does nothing when the value is unchanged. This makes the call from
            // RatingPropertyChanged a no-op after RaiseRatingValueChangedByMouse has already set
            // Rating to the same value.
            if (_currentRating != rating)
            {
                var ratingItemsCount = ItemsControl.Items.Count;

                for (int i = 0; i < ratingItemsCount; i++)
                {
                    var ratingControlItem = ItemsControl.Items[i] as RatingControlItem;

                    if (ratingControlItem != null)
                    {
                        // Items with an index below the rating are selected: rating 3 selects
                        // indexes 0, 1 and 2, and rating 0 clears all items.
                        ratingControlItem.IsSelected = i < rating;
                    }
                }

                _currentRating = rating;
            }
        }
        
        private void OnMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            _isLeftMouseButtonPressed = false;
            RaiseRatingValueChangedByMouse(sender, e);
        }
        
        private void OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            _needSetRatingByMousePosition = false;
            _isLeftMouseButtonPressed = true;
            _ratingOnPress = _currentRating;
        }
        
        private void CreateRatingItems(int itemsCount)
        {
            ItemsControl.Items.Clear();

            for (int i = 0; i < itemsCount; i++)
            {
                var ratingControlItem = new RatingControlItem(EnabledImageSource, DisabledImageSource, i + 1);
                ratingControlItem.Click += OnRatingItemClick;
                ItemsControl.Items.Add(ratingControlItem);
            }

            var rating = _currentRating;
            _currentRating = 0;
            SetRating(rating);
        }
        
        private void OnRatingItemClick(object sender, RoutedEventArgs e)
        {
            if (sender is RatingControlItem controlItem)
            {
                // Clicking the item that matches the current rating steps down by one. At rating
                // 3, clicking the third item gives 2; at rating 1, clicking the first item gives
                // 0.
                var ratingBeforeClick = _ratingOnPress ?? _currentRating;
                _ratingOnPress = null;

                if (ratingBeforeClick == controlItem.RatingValue)
                {
                    this.SetRating(_currentRating - 1);
                }
                else
                {
                    SetRating(controlItem.RatingValue);
                }

                RaiseRatingValueChangedByMouse(sender, e);
            }
        }
        
        private void RaiseRatingValueChangedByMouse(object sender, RoutedEventArgs e)
        {
            // Writing Rating re-enters RatingPropertyChanged, which refreshes visibility; the
            // event fires only when the value really changed.
            if (Rating != _currentRating)
            {
                Rating = _currentRating;
                RatingChangedByMouseLeftButton?.Invoke(sender, e);
            }
        }
    }
}
