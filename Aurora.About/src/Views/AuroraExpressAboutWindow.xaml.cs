/*
 * Code-behind for the express edition's About dialog, wired the same way as the standard one: the
 * view model receives Close as its callback and becomes the DataContext.
 */
using Aurora.About.ViewModels;
using System.Windows;

namespace Aurora.About.Views
{
    /// <summary>
    /// Interaction logic for AuroraExpressAboutWindow.xaml
    /// </summary>
    internal partial class AuroraExpressAboutWindow : Window
    {
        public AuroraExpressAboutWindow()
        {
            InitializeComponent();
            AboutWindowViewModel vm = new AboutWindowViewModel(new System.Action(Close));
            DataContext = vm;
            Owner = Application.Current.MainWindow;
        }
    }
}
