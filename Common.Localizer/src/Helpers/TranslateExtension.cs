/*
 * A view's literal text through the translator: in XAML, {loc:Translate 'Open Image'} gives
 * "Open Image".Translate(), the text in the culture chosen at the start. The key is the English text.
 */
using System;
using System.Windows.Markup;

namespace Common.Localizer.Helpers
{
    public class TranslateExtension : MarkupExtension
    {
        public TranslateExtension()
        {
        }

        public TranslateExtension(string key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public string Key { get; set; }

        /// <summary>
        /// The key's text in the current culture's table, or the key itself where there is none.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => Key.Translate();
    }
}
