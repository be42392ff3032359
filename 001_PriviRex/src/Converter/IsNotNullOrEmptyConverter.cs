/*
 * Reports whether a bound value has content. It returns false for null, for the exact empty string
 * and for an IList with no items, and true for everything else, including strings of spaces and
 * non-list values; converting back throws.
 */
namespace PriviRex.Converter
{
    using System;
    using System.Collections;
    using System.Globalization;

    using Xamarin.Forms;

    /// <summary>
    /// Конвертер для проверки пустого поля
    /// </summary>
    internal class IsNotNullOrEmptyConverter : IValueConverter
    {
        #region Public methods

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            if (value is string text && text == string.Empty)
            {
                return false;
            }

            // Only collections implementing IList are counted, so other empty enumerables still
            // convert to true.
            if (value is IList list && list.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion Public methods
    }
}
