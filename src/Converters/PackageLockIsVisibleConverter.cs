/*
 * Returns false for a null product, a product without an ID or a purchased product. Otherwise the
 * lock shows only when the ID is the package prefix followed by a number.
 */
using System;
using System.Globalization;
using Plugin.InAppBilling.Abstractions;
using GALNOREL.ModelViewModels;
using Xamarin.Forms;

namespace GALNOREL.Converters
{
    /// <summary>
    /// A store row's lock: visible for a package product (AppSettings.PackageXProductID with a
    /// number) that is not purchased yet.
    /// </summary>
    public class PackageLockIsVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var product = value as ProductViewModel;
            if (product == null || product.ID == null || product.State == PurchaseState.Purchased)
            {
                return false;
            }

            // Formatting the setting with an empty argument leaves the text around its
            // placeholder, which is used as the prefix. NumberStyles.None then accepts digits
            // only, so a suffix of "12" passes while "", "-1" or "1a" fail.
            var prefix = string.Format(ConfigurationManager.AppSettings.PackageXProductID, string.Empty);
            return product.ID.StartsWith(prefix, StringComparison.Ordinal)
                && int.TryParse(product.ID.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out _);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
