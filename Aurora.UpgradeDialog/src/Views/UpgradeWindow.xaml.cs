/*
 * Code-behind for the upgrade window: the message with either the upgrade choice (Upgrade Now,
 * Upgrade Later) or a single OK. Upgrade Now closes it with a true result.
 */
using System.Windows;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

namespace Aurora.UpgradeDialog.Views
{
    internal partial class UpgradeWindow : Window
    {
        public UpgradeWindow(string message, bool isUpgradeOffered)
        {
            InitializeComponent();
            Title = ApplicationHelper.Instance.AppName;
            MessageText.Text = message;
            UpgradeButton.Content = "Upgrade Now".Translate();
            UpgradeButton.Visibility = isUpgradeOffered ? Visibility.Visible : Visibility.Collapsed;
            UpgradeButton.IsDefault = isUpgradeOffered;
            CloseButton.Content = isUpgradeOffered ? "Upgrade Later".Translate() : "OK".Translate();
        }

        private void OnUpgradeClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
