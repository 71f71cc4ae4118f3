using System;
using System.Globalization;
using GALNOREL.Enums;
using Xamarin.Forms;

namespace GALNOREL.Converters
{
    /// <summary>
    /// Visible while a rewarded video is loaded and can be shown.
    /// </summary>
    public class RewardedVideoStatusToIsVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ERewardedVideoStatus status && status == ERewardedVideoStatus.Loaded;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
