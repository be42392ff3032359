/*
 * Returns the culture named in the saved settings. Any failure building it, such as an unknown or
 * null name, falls back to "ru-Ru", since culture names match case-insensitively.
 */
using PriviRex.Droid.Services;
using PriviRex.Helpers;
using PriviRex.Services;
using System.Globalization;

[assembly: Xamarin.Forms.Dependency(typeof(Localization))]
namespace PriviRex.Droid.Services
{
    public class Localization : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            try
            {
                return new CultureInfo(GlobalSettingsHelper.Instance.CurrentCulture);
            }
            catch (System.Exception ex)
            {
                return new CultureInfo("ru-Ru");
            }
        }
    }
}
