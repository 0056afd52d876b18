/*
 * One clickable mark of a RatingControl. It knows the rating it stands for and shows the checked
 * image while it is selected and the unchecked image otherwise; its look comes from the style in
 * Themes/Generic.xaml.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.UserControls.Controls.RatingControl
{
    public class RatingControlItem : Button
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(RatingControlItem), new PropertyMetadata(false));

        public static readonly DependencyProperty CheckedImageSourceProperty =
            DependencyProperty.Register(nameof(CheckedImageSource), typeof(ImageSource), typeof(RatingControlItem), new PropertyMetadata(null));

        public static readonly DependencyProperty UncheckedImageSourceProperty =
            DependencyProperty.Register(nameof(UncheckedImageSource), typeof(ImageSource), typeof(RatingControlItem), new PropertyMetadata(null));

        static RatingControlItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RatingControlItem), new FrameworkPropertyMetadata(typeof(RatingControlItem)));
        }

        /// <summary>
        /// The rating control numbers its items from 1, so the third item has RatingValue 3.
        /// </summary>
        public RatingControlItem(ImageSource checkedImageSource, ImageSource uncheckedImageSource, int ratingValue)
        {
            CheckedImageSource = checkedImageSource;
            UncheckedImageSource = uncheckedImageSource;
            RatingValue = ratingValue;
        }

        public int RatingValue { get; }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public ImageSource CheckedImageSource
        {
            get => (ImageSource)GetValue(CheckedImageSourceProperty);
            set => SetValue(CheckedImageSourceProperty, value);
        }

        public ImageSource UncheckedImageSource
        {
            get => (ImageSource)GetValue(UncheckedImageSourceProperty);
            set => SetValue(UncheckedImageSourceProperty, value);
        }
    }
}
