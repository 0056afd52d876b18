/*
 * Variant of the preset list control that builds its own view model from a three-argument
 * ProcessingSettings, with a colour and two extensions but no extension arrays. It also exposes a
 * height-limit property for binding.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Core.DataModels;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Views.Luminar
{
    /// <summary>
    /// Interaction logic for LuminarPresetsListView.xaml
    /// </summary>
    public partial class LuminarPresetsListView : UserControl
    {
        /// <summary>
        /// Defaults to 0.0 until set; it is registered on this type, so it is separate from the
        /// same-named property of the other list view.
        /// </summary>
        public static readonly DependencyProperty MaxGroupPresetHeightProperty =
            DependencyProperty.Register("MaxGroupPresetHeight", typeof(double), typeof(LuminarPresetsListView), new PropertyMetadata(0.0));

        public double MaxGroupPresetHeight
        {
            get => (double)GetValue(MaxGroupPresetHeightProperty);
            set => SetValue(MaxGroupPresetHeightProperty, value);
        }

        public LuminarPresetsListView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            ProcessingSettings settings = // Color is {27, 27, 27, 255}
                new ProcessingSettings(
                    System.Drawing.Color.FromArgb(27, 27, 27),
                    ".lmp",
                    ".mplumpack");
            DataContext = new PresetsListViewModel(settings);
        }
    }
}
