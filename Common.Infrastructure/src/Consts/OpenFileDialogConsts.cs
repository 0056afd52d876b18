/*
 * Holds the separators and format templates used to build open-dialog filter strings, plus two
 * translated labels that are translated again on every read. SingleFilterTemplate repeats its
 * second argument, so "Images" and "*.png" give "Images (*.png)|*.png".
 */
using Common.Localizer.Helpers;

namespace Common.Infrastructure.Consts
{
    public class OpenFileDialogConsts
    {
        public const string ExtensionInFilterSeparator = ";";
        public const string ExtensionInMultiFilterSeparator = ";*";
        public const string FilterInMultiFilterSeparator = "|";
        public const string SingleExtensionInFilterTemplate = "*{0}";
        public const string SingleFilterTemplate = "{0} ({1})|{1}";
        public const string SingleFilterExtensionListTemplate = "{0}|{1}";
        public const string MultiFilterExtensionsTemplate = "{0}|*{1}";

        public static string ImageDocumentExtensionText => TranslatorExtension.Translate("Image document");

        public static string AllSupportExtensionsText => TranslatorExtension.Translate("All supported images");
    }
}
