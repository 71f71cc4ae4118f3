using System;
using Prism.Mvvm;
using GALNOREL.Resources;
using Xamarin.Forms;

namespace GALNOREL.ModelViewModels
{
    /// <summary>
    /// A video of My videos. VideosService keeps the video and its thumbnail in two files that
    /// share FileName.
    /// </summary>
    public class VideoViewModel : BindableBase
    {
        public string Title { get; set; }

        public DateTime CreationDateTime { get; set; }

        /// <summary>
        /// The thumbnail: the photo the video was made from.
        /// </summary>
        public ImageSource ImagePath { get; set; }

        /// <summary>
        /// The name, without extension, of the video file and of its thumbnail file.
        /// </summary>
        public string FileName { get; set; }

        private bool _isNew;
        /// <summary>
        /// True for a video made in this run until it is played; the New badge shows by it.
        /// </summary>
        public bool IsNew
        {
            get { return _isNew; }
            set { SetProperty(ref _isNew, value); }
        }

        public string IsNewText
        {
            get { return AppResources.New; }
        }
    }
}
