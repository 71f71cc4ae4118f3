// Stand-in for Rox.Xamarin.Video's VideoView, whose renderer plays the video on the phone.
// Without a renderer it plays nothing: it keeps its settings and records Stop.
using Xamarin.Forms;

namespace Rox
{
    /// <summary>
    /// A view that plays the video file named by Source.
    /// </summary>
    public class VideoView : View
    {
        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoView), false);

        public static readonly BindableProperty LoopPlayProperty =
            BindableProperty.Create(nameof(LoopPlay), typeof(bool), typeof(VideoView), false);

        public static readonly BindableProperty ShowControllerProperty =
            BindableProperty.Create(nameof(ShowController), typeof(bool), typeof(VideoView), false);

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(VideoView), null);

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public bool LoopPlay
        {
            get { return (bool)GetValue(LoopPlayProperty); }
            set { SetValue(LoopPlayProperty, value); }
        }

        public bool ShowController
        {
            get { return (bool)GetValue(ShowControllerProperty); }
            set { SetValue(ShowControllerProperty, value); }
        }

        /// <summary>
        /// The path of the video file.
        /// </summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// True once Stop has been called.
        /// </summary>
        public bool IsStopped { get; private set; }

        /// <summary>
        /// Stops the video.
        /// </summary>
        public void Stop()
        {
            IsStopped = true;
        }
    }
}
