/*
 * User control for the preset list that creates its own view model when constructed. It passes
 * processing settings with a fixed colour and file extensions, and exposes a height-limit property
 * for its XAML to bind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Core.DataModels;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// Interaction logic for PresetsListView.xaml
    /// </summary>
    public partial class PresetsListView : UserControl
    {
        /// <summary>
        /// Defaults to 0.0 until XAML or code sets it.
        /// </summary>
        public static readonly DependencyProperty MaxGroupPresetHeightProperty =
            DependencyProperty.Register("MaxGroupPresetHeight", typeof(double), typeof(PresetsListView), new PropertyMetadata(0.0));

        public double MaxGroupPresetHeight
        {
            get => (double)GetValue(MaxGroupPresetHeightProperty);
            set => SetValue(MaxGroupPresetHeightProperty, value);
        }

        public PresetsListView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so this local DataContext replaces any one inherited
            // from a parent element.
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            ProcessingSettings settings = // Color is {27, 27, 27, 255}
                new ProcessingSettings(System.Drawing.Color.FromArgb(27, 27, 27), ".sal", ".salpk", new string[] { ".maup" }, new string[] { ".maupack" });
            DataContext = new PresetsListViewModel(settings);
        }
    }
}
