/*
 * The full-screen preview: a borderless window over the main window's screen showing the image of
 * the document it is given, as that document's storage holds it when the window opens. Escape
 * closes it; the full-screen toggle closes it from outside.
 */
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces;

namespace Common.Hand.UserControls
{
    public partial class HandWindow : Window
    {
        /// <summary>
        /// A document with no rendered image yet (before a photo is opened) shows an empty screen.
        /// </summary>
        public HandWindow(Window owner, IImageDocument document)
        {
            InitializeComponent();
            Owner = owner;
            DocumentImage.Source = document.ImageStorage.ImageCurrent?.Image;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
        }
    }
}
