/*
 * Code-behind for the standard edition's About dialog; it hands the window's Close to the view
 * model and binds it.
 */
using Aurora.About.ViewModels;
using System.Windows;

namespace Aurora.About.Views
{
    /// <summary>
    /// Interaction logic for AuroraAboutWindow.xaml
    /// </summary>
    internal partial class AuroraAboutWindow : Window
    {
        public AuroraAboutWindow()
        {
            InitializeComponent();
            AboutWindowViewModel vm = new AboutWindowViewModel(new System.Action(Close));
            DataContext = vm;
            // Owned by the main window, so it stays above it.
            Owner = Application.Current.MainWindow;
        }
    }
}
