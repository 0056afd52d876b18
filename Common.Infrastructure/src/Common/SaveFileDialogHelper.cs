/*
 * Makes the Windows Forms save-file dialogs the parts show, with their filters.
 */
using System.Windows.Forms;

namespace Common.Infrastructure.Common
{
    public static class SaveFileDialogHelper
    {
        /// <summary>
        /// A dialog that saves under the filter's extension and asks before replacing a file.
        /// </summary>
        public static SaveFileDialog CreateSaveDialog(string filter)
        {
            return new SaveFileDialog { Filter = filter };
        }
    }
}
