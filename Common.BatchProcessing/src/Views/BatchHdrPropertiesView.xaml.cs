/*
 * The batch screen of the merge settings, the preset and the export parameters (BatchHdrPropertiesViewModel); BatchProcessingModule gives it its view model.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views
{
    public partial class BatchHdrPropertiesView : UserControl
    {
        public BatchHdrPropertiesView()
        {
            InitializeComponent();
        }
    }
}
