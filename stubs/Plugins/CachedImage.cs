// Stand-in for FFImageLoading.Forms (not served here): CachedImage is an image view that raises Finish once its
// Source is set (nothing is downloaded on the phone).
using System;
using Xamarin.Forms;

namespace FFImageLoading
{
    public static class ImageService { }
}

namespace FFImageLoading.Forms
{
    public static class CachedImageEvents
    {
        public class FinishEventArgs : EventArgs { }
    }

    public class CachedImage : View
    {
        public ImageSource Source
        {
            get => Get<ImageSource>();
            set { Set(value); if (value != null) Finish?.Invoke(this, new CachedImageEvents.FinishEventArgs()); }
        }
        public Aspect Aspect { get => Get<Aspect>(); set => Set(value); }
        public ImageSource LoadingPlaceholder { get => Get<ImageSource>(); set => Set(value); }
        public ImageSource ErrorPlaceholder { get => Get<ImageSource>(); set => Set(value); }
        public bool TransformPlaceholders { get => Get<bool>(); set => Set(value); }
        public double DownsampleHeight { get => Get<double>(); set => Set(value); }
        public double DownsampleWidth { get => Get<double>(); set => Set(value); }
        public event EventHandler<CachedImageEvents.FinishEventArgs> Finish;
    }
}
