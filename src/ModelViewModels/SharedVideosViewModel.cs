using Prism.Mvvm;

namespace GALNOREL.ModelViewModels
{
    /// <summary>
    /// The count of shared videos, saved by OptionsService with XmlSerializer.
    /// </summary>
    public class SharedVideosViewModel : BindableBase
    {
        private int _number;
        public int Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }
    }
}
