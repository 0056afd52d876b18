/*
 * Code-behind for a user control that shows a preset collection; apart from loading its XAML it
 * holds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.PresetsList.Views.Luminar
{
    /// <summary>
    /// Interaction logic for LuminarGroupPresetView.xaml
    /// </summary>
    public partial class LuminarGroupPresetView : UserControl
    {
        public LuminarGroupPresetView()
        {
            InitializeComponent();
        }
    }
}
