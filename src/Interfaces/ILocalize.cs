/*
 * Reads the current culture and sets a new one.
 */
using System.Globalization;

namespace GALNOREL.Interfaces
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
