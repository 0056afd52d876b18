/*
 * Makes the Windows Forms open-file dialogs the parts show, with their filters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common.Localizer.Helpers;

namespace Common.Infrastructure.Common
{
    public static class OpenFileDialogHelper
    {
        /// <summary>
        /// A dialog that lets the user pick several files at once.
        /// </summary>
        public static OpenFileDialog CreateMultiOpenFileDialog(string filter)
        {
            return new OpenFileDialog { Filter = filter, Multiselect = true };
        }

        /// <summary>
        /// One filter entry for all the extensions: name "Packs" with .a and .b gives
        /// "Packs (*.a;*.b)|*.a;*.b".
        /// </summary>
        public static string GetMultiExtensionsFilter(string name, IEnumerable<string> extensions)
        {
            var patterns = string.Join(";", extensions.Select(extension => "*" + extension));
            return $"{name} ({patterns})".TrimStart() + "|" + patterns;
        }

        /// <summary>
        /// A dialog for one file that the given filter allows.
        /// </summary>
        public static OpenFileDialog CreateLoadDialog(string filter)
        {
            return new OpenFileDialog { Filter = filter };
        }

        /// <summary>
        /// A dialog for one preset pack file with the given extension.
        /// </summary>
        public static OpenFileDialog CreateGroupPresetOpenFileDialog(string extension)
        {
            return new OpenFileDialog { Filter = GetMultiExtensionsFilter("Preset Pack".Translate(), new[] { extension }) };
        }

        /// <summary>
        /// A dialog for one image file of any kind the program opens.
        /// </summary>
        public static OpenFileDialog CreateOpenFileDialog()
        {
            return new OpenFileDialog { Filter = GetMultiExtensionsFilter("Images".Translate(), ImageFileTypes.GetAllPossibleImagesExtensions()) };
        }

        /// <summary>
        /// A dialog for one colour lookup table file (.cube or .3dl).
        /// </summary>
        public static OpenFileDialog CreateLutFileDialog()
        {
            return new OpenFileDialog { Filter = GetMultiExtensionsFilter("LUT Files".Translate(), new[] { ".cube", ".3dl" }) };
        }
    }
}
