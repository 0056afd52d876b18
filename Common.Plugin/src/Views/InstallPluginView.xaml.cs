/*
 * Code-behind for the plug-in install window: lists the host integrations InstallPluginModel
 * finds, each with an Install button. A host the registry does not know is located by asking the
 * user for its executable first.
 */
using System;
using System.Windows;
using Common.Localizer.Helpers;
using Common.Plugin.Models;
using Common.Plugin.Plugins;
using Microsoft.Win32;

namespace Common.Plugin.Views
{
    internal partial class InstallPluginView : Window
    {
        private readonly InstallPluginModel _model = new InstallPluginModel();

        public InstallPluginView()
        {
            InitializeComponent();
            PluginsList.ItemsSource = _model.GetPlugins();
        }

        private void OnInstallClick(object sender, RoutedEventArgs e)
        {
            var plugin = (IPlugin)((FrameworkElement)sender).DataContext;

            if (!plugin.IsHostAppRegistered())
            {
                var dialog = new OpenFileDialog { Filter = plugin.DisplayName + "|*.exe" };
                if (dialog.ShowDialog(this) != true)
                {
                    return;
                }

                plugin.SetApplicationPath(dialog.FileName);
            }

            if (!plugin.CanInstall())
            {
                StatusText.Text = string.Format("{0} plugin cannot be installed".Translate(), plugin.DisplayName);
                return;
            }

            try
            {
                plugin.Install();
                StatusText.Text = string.Format("{0} plugin installed".Translate(), plugin.DisplayName);
            }
            catch (Exception ex)
            {
                StatusText.Text = ex.Message;
            }
        }
    }
}
