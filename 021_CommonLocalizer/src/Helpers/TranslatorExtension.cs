/*
 * Translation helpers the program calls on its English texts.
 */
namespace Common.Localizer.Helpers
{
    public static class TranslatorExtension
    {
        public static string Translate(this string key) => Translator.Instance.GetString(key);
    }
}
