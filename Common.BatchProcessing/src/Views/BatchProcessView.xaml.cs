/*
 * The batch screen of the run's progress, Cancel and Close (BatchProcessViewModel); BatchProcessingModule gives it its view model.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views
{
    public partial class BatchProcessView : UserControl
    {
        public BatchProcessView()
        {
            InitializeComponent();
        }
    }
}
