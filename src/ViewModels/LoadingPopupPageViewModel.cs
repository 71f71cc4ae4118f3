/*
 * Drives a loading popup's progress bar over an expected duration. StartProcess resets the bar,
 * spreads 100 percent across SecondsExpectedToFinish and starts a one-second timer. Each tick
 * advances the bar, slows it past 80 and stops the timer at 99. Cancel signals the caller-supplied
 * token and stops the timer early.
 */
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace GALNOREL.ViewModels
{
    public class LoadingPopupPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;

        private string _loadingTitle;
        public string LoadingTitle
        {
            get { return _loadingTitle; }
            set { SetProperty(ref _loadingTitle, value); }
        }

        private string _loadingBody;
        public string LoadingBody
        {
            get { return _loadingBody; }
            set { SetProperty(ref _loadingBody, value); }
        }

        private double _progress;
        /// <summary>
        /// Exposes the double backing field truncated to int, while the setter widens the int into
        /// it, so fractional steps added by OnTimer accumulate between ticks.
        /// </summary>
        public int Progress
        {
            get { return (int)_progress; }
            set { SetProperty(ref _progress, value); }
        }

        public CancellationTokenSource CancellationTokenSource { get; set; }
        public int SecondsExpectedToFinish { get; set; }

        public LoadingPopupPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            InitializeCommands();
        }

        public DelegateCommand CancelCommand { get; protected set; }

        private Timer _timer;
        private double _incrementPerSecond;

        public void StartProcess()
        {
            Progress = 0;
            // For example, 10 seconds gives a step of 10, so the bar reaches 80 after eight ticks.
            _incrementPerSecond = 100/(double)SecondsExpectedToFinish;
            _timer = new Timer(OnTimer, null, 1000, 1000);
        }

        public void Cancel()
        {
            // CancellationTokenSource must be assigned before Cancel runs, because it is
            // dereferenced without a null check.
            if (!CancellationTokenSource.IsCancellationRequested)
            {
                CancellationTokenSource.Cancel();
            }
            // The bar's steps may never reach 99, where the timer stops itself.
            _timer?.Dispose();
        }

        private void InitializeCommands()
        {
            CancelCommand = new DelegateCommand(() =>
            {
                Cancel();
            });
        }

        private void OnTimer(object state)
        {
            // Continuing the 10-second example, the ninth tick reaches 90. The tenth cuts the step
            // to 8 and reaches 98. The eleventh step of 6.4 overshoots and is clamped to 99.
            if (Progress > 80)
            {
                _incrementPerSecond = _incrementPerSecond*4/5;
            }
            _progress += _incrementPerSecond;
            if(_progress >= 99)
            {
                _progress = 99;
                _timer.Dispose();
            }
            // This is raised by name because _progress is changed directly rather than through the
            // setter, and it fires on the timer's thread-pool thread.
            RaisePropertyChanged("Progress");
        }
    }
}
