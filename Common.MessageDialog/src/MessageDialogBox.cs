/*
 * The program's message box: like MessageBox.Show, modal over the main window, with the text, the
 * caption, the buttons and an optional icon, but the Yes and No buttons may carry other labels
 * (e.g. "Upgrade Now" and "Upgrade Later"). It gives back the button chosen.
 */
using System.Windows;
using System.Windows.Media;
using Common.MessageDialog.Views;

namespace Common.MessageDialog
{
    public static class MessageDialogBox
    {
        /// <summary>
        /// A null label keeps the button's usual text. Closing the window without a button gives
        /// None.
        /// </summary>
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton buttons,
            ImageSource icon, string yesText, string noText)
        {
            var window = new MessageDialogWindow(text, caption, buttons, icon, yesText, noText)
            {
                Owner = Application.Current.MainWindow
            };
            window.ShowDialog();
            return window.Result;
        }
    }
}
