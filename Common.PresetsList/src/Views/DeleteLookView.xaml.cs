/*
 * Modal confirmation window for deleting a look, whose view model is built from the look passed
 * in.
 */
using System.Windows;
using Common.Infrastructure.Logics;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// Interaction logic for DeleteLookView.xaml
    /// </summary>
    public partial class DeleteLookView : Window
    {
        public DeleteLookView()
        {
            InitializeComponent();
        }

        public DeleteLookView(PresetItemViewModel look)
        {
            DataContext = new DeleteLookViewModel(look);
            InitializeComponent();
        }

        public new bool? ShowView()
        {
            Owner = Application.Current.MainWindow;

            // True only when the delete command set DialogResult; any other close yields false.
            return ShowDialog();
        }
    }
}
