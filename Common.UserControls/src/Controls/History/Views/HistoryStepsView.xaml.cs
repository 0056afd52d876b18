/*
 * The history panel: the document's steps, newest first, with the applied ones in the applied
 * colour, and a Reset button that selects the original state. It makes its own
 * HistoryStepsViewModel, so the command mediator container must be registered before the view is
 * created. Choosing a step, by a click or by Reset, applies it through the view model's
 * HistoryStepCommand, which does nothing for the step already applied.
 */
using System.Windows.Controls;
using Common.UserControls.Controls.History.ViewModels;

namespace Common.UserControls.Controls.History.Views
{
    public partial class HistoryStepsView : UserControl
    {
        private readonly HistoryStepsViewModel _viewModel;

        public HistoryStepsView()
        {
            InitializeComponent();
            _viewModel = new HistoryStepsViewModel();
            DataContext = _viewModel;
        }

        private void HistoryListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _viewModel.HistoryStepCommand.Execute();
        }
    }
}
