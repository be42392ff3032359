using System;
using PriviRex.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Localization
{
    /// <summary>
    /// {localization:Translate Key} in XAML: the text of the key in the current language.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return TranslateService.TranslateKey(Text);
        }
    }

    public static class TranslateService
    {
        /// <summary>
        /// The text of the key in Resource.Culture; a key with no text gives the key itself.
        /// </summary>
        public static string TranslateKey(string key)
        {
            if (key == null)
            {
                return string.Empty;
            }
            return Resource.ResourceManager.GetString(key, Resource.Culture) ?? key;
        }
    }
}
