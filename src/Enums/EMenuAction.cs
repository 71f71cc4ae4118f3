/*
 * Menu actions Rate, About, Settings and Dev; AppSettings holds icons for the first three.
 */
namespace GALNOREL.Enums
{
    public enum EMenuAction
    {
        Rate,
        About,
        Settings,
        Dev
    }
}
