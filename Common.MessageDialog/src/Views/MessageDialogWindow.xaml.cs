/*
 * Code-behind for the message window: shows the buttons the MessageBoxButton value names, with
 * their labels, and keeps the one clicked as the result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Localizer.Helpers;

namespace Common.MessageDialog.Views
{
    internal partial class MessageDialogWindow : Window
    {
        /// <summary>
        /// Builds every button from the XAML and collapses those the buttons value does not name,
        /// so the window always carries all four.
        /// </summary>
        public MessageDialogWindow(string text, string caption, MessageBoxButton buttons,
            ImageSource icon, string yesText, string noText)
        {
            InitializeComponent();
            Title = caption;
            MessageText.Text = text;
            IconImage.Source = icon;
            IconImage.Visibility = icon == null ? Visibility.Collapsed : Visibility.Visible;

            // For example, OKCancel gives isYesNo false, so OK and Cancel show and OK is the
            // default; YesNoCancel shows Yes, No and Cancel with Yes as default.
            var isYesNo = buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel;
            // Only a null label falls back to the translated usual text; an empty string is kept
            // as given.
            YesButton.Content = yesText ?? "Yes".Translate();
            NoButton.Content = noText ?? "No".Translate();
            OkButton.Content = "OK".Translate();
            CancelButton.Content = "Cancel".Translate();
            YesButton.Visibility = NoButton.Visibility = isYesNo ? Visibility.Visible : Visibility.Collapsed;
            OkButton.Visibility = isYesNo ? Visibility.Collapsed : Visibility.Visible;
            YesButton.IsDefault = isYesNo;
            OkButton.IsDefault = !isYesNo;
            CancelButton.Visibility = buttons == MessageBoxButton.OKCancel || buttons == MessageBoxButton.YesNoCancel
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        /// <summary>
        /// Stays None when the window closes without a click, and Show returns that.
        /// </summary>
        public MessageBoxResult Result { get; private set; } = MessageBoxResult.None;

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // Each button's Tag must hold a boxed MessageBoxResult, or this cast throws.
            Result = (MessageBoxResult)((Button)sender).Tag;
            Close();
        }
    }
}
