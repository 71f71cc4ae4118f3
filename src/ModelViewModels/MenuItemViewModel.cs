using GALNOREL.Enums;

namespace GALNOREL.ModelViewModels
{
    /// <summary>
    /// An item of the side menu: its text, its icon file and the action a tap runs.
    /// </summary>
    public class MenuItemViewModel
    {
        public string Title { get; set; }
        public EMenuAction MenuAction { get; set; }
        public string IconSource { get; set; }
    }
}
