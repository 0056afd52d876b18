/*
 * The batch screen of the image sets and the output folder (BatchLoadViewModel); BatchProcessingModule gives it its view model.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views
{
    public partial class BatchLoadView : UserControl
    {
        public BatchLoadView()
        {
            InitializeComponent();
        }
    }
}
