/*
 * Stand-in for the sign-in service's screen, which is not rebuilt: the Login module shows that
 * sign-in is not available in this build, and its one button returns to the module the program
 * came from.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Logics;

namespace Aurora
{
    public partial class SignInView : UserControl
    {
        public SignInView()
        {
            InitializeComponent();
        }

        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            NavigationManager.Instance.NavigateToPreviousModule();
        }
    }
}
