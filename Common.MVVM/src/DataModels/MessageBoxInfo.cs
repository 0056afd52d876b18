/*
 * A message a model asks its view model to show: the text, the caption and the buttons to offer.
 */
using System.Windows;

namespace Common.MVVM.DataModels
{
    public class MessageBoxInfo
    {
        public MessageBoxInfo(string text, string caption, MessageBoxButton buttons)
        {
            Text = text;
            Caption = caption;
            Buttons = buttons;
        }

        public string Text { get; }

        public string Caption { get; }

        public MessageBoxButton Buttons { get; }
    }
}
