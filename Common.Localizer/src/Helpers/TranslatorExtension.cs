/*
 * Translation helpers the program calls on its English texts. ReplaceAppName puts the program's
 * name, the name of the assembly that started the process, where a text says <AppName>.
 */
using System.Reflection;

namespace Common.Localizer.Helpers
{
    public static class TranslatorExtension
    {
        private const string AppNameTag = "<AppName>";

        public static string Translate(this string key) => Translator.Instance.GetString(key);

        public static string ReplaceAppName(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var appName = (Assembly.GetEntryAssembly() ?? typeof(Translator).Assembly).GetName().Name;
            return text.Replace(AppNameTag, appName);
        }

        /// <summary>
        /// The text with its first letter in upper case, e.g. a language's own name "español" as
        /// "Español".
        /// </summary>
        public static string ToFirstLetterUppercaseString(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return char.ToUpper(text[0]) + text.Substring(1);
        }
    }
}
