/*
 * Code-behind for a user control showing a preset collection; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// Interaction logic for GroupPresetView.xaml
    /// </summary>
    public partial class GroupPresetView : UserControl
    {
        public GroupPresetView()
        {
            InitializeComponent();
        }
    }
}
