using System;
using System.Globalization;
using Xamarin.Forms;

namespace GALNOREL.Converters
{
    /// <summary>
    /// A date and time as short text ("g") in the current culture.
    /// </summary>
    public class DateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime dateTime)
            {
                return dateTime.ToString("g", CultureInfo.CurrentCulture);
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
