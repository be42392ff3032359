/*
 * Formats a bound phone number for display by stripping every non-digit and masking the digits as
 * (XXX)XXX-rest, so the mask builds up as more digits are typed. Converting back strips the mask
 * again, so the bound source only ever holds digits.
 */
namespace PriviRex.Converter
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;

    using Xamarin.Forms;

    public class PhoneNumberConverter : IValueConverter
    {
        #region Public methods

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var targetPhoneNumber = Regex.Replace(value.ToString(), @"\D", string.Empty);

            // Zero or one digit is returned unmasked, so a non-null input with no digits yields an
            // empty string.
            if (targetPhoneNumber.Length <= 1)
            {
                return targetPhoneNumber;
            }

            // Two or three digits get only the opening parenthesis: "12" becomes "(12".
            if (targetPhoneNumber.Length <= 3)
            {
                return $"({targetPhoneNumber.Substring(0)}";
            }
            else
            {
                var p1 = targetPhoneNumber.Substring(0, 3);

                // Four to six digits close the area group: "12345" becomes "(123)45".
                if (targetPhoneNumber.Length <= 6)
                {
                    return $"({p1}){targetPhoneNumber.Substring(3)}";
                }
                else
                {
                    // Seven or more digits add the hyphen, and every digit past the sixth goes
                    // after it: "87011234567" becomes "(870)112-34567".
                    return $"({p1}){targetPhoneNumber.Substring(3, 3)}-{targetPhoneNumber.Substring(6)}";
                }
            }
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return Regex.Replace(value.ToString(), @"\D", string.Empty);
        }

        #endregion Public methods
    }
}
