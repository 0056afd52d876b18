/*
 * Loads the settings popup's XAML; the host view's binding supplies its view model.
 */
using System.Windows.Controls;

namespace Aurora.HDRSelectDialog.Views
{
    public partial class HDRSettingsView : UserControl
    {
        public HDRSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
