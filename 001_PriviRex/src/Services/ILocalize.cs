/*
 * Declares a query returning the culture an implementation treats as current.
 */
using System.Globalization;

namespace PriviRex.Services
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
    }
}
