/*
 * Shows a name as plain text and, while IsEditable is true, swaps in a text box so it can be
 * renamed in place. The XAML styles decide which of the two is visible, and the handlers wired in
 * the constructor do the rest. When the box becomes visible it is selected and focused. Enter or
 * losing focus hands the box's text to ChangeValueCommand and leaves edit mode. Escape leaves edit
 * mode without calling the command. The control never writes Text itself, so a new name only
 * reaches the caller through the command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common.UserControls
{ 
    public partial class EditableTextBlock : UserControl
    {
        #region Public properties

        /// <summary>
        /// Defines command when text changed
        /// </summary>
        public static readonly DependencyProperty ChangeValueCommandProperty = 
            DependencyProperty.Register("ChangeValueCommand", typeof(ICommand),
            typeof(EditableTextBlock), new UIPropertyMetadata(null));

        /// <summary>
        /// Defines editable mode
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable",
        typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false));

        /// <summary>
        /// Defines text value
        /// </summary>
        public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(
        "Text", typeof(string),
        typeof(EditableTextBlock),
        new FrameworkPropertyMetadata(string.Empty)); 

        public EditableTextBlock()
        {
            this.InitializeComponent();
            editTextBox.LostKeyboardFocus += OnLostFocus;
            editTextBox.IsVisibleChanged += OnVisibleChanged; 
            editTextBox.PreviewKeyDown += OnPreviewKeyDown;
        }

        /// <summary>
        /// Enables editable mode
        /// </summary>
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets command when change text
        /// </summary>
        public ICommand ChangeValueCommand
        {
            get { return (ICommand)GetValue(ChangeValueCommandProperty); }
            set { SetValue(ChangeValueCommandProperty, value); }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Executes change value command
        /// </summary>
        private void ChangeText()
        {
            // The command gets the box's own text because the box is bound one way and its edits
            // never flow back into Text. With no command bound, Text stays unchanged. Edit mode is
            // cleared only after the command runs, so the focus loss caused by the box collapsing
            // finds IsEditable false and does not run the command a second time.
            ChangeValueCommand?.Execute(this.editTextBox.Text);

            //Set View Mode
            IsEditable = false;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    ChangeText();
                    break;
                // Leaves edit mode without the command; the focus loss that follows also sees
                // IsEditable false and commits nothing.
                case Key.Escape:
                    IsEditable = false;
                    break;
            }
        }

        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // True means edit mode just started. Selecting all lets typing replace the old name,
            // and focusing the box routes Enter, Escape and the later focus loss to these
            // handlers.
            if ((bool)e.NewValue == true)
            {
                this.editTextBox.SelectAll();
                this.editTextBox.Focus();
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // The guard keeps a focus loss after Enter or Escape from committing again.
            if (IsEditable)
                ChangeText();
        }

        #endregion Private methods
    }
}
