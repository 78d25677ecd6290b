using System;
using Xamarin.Forms;

namespace CalbeVik.Pages
{
    public interface ISwipeCallBack
    {
        void onLeftSwipe(View view);
        void onRightSwipe(View view);
        void onTopSwipe(View view);
        void onBottomSwipe(View view);
        void onNothingSwiped(View view);
    }

    // Turns a pan on the view into a swipe: the larger of its two moves gives the direction.
    public class SwipeListener : PanGestureRecognizer
    {
        private readonly ISwipeCallBack mISwipeCallback;
        private double translatedX, translatedY;

        public SwipeListener(View view, ISwipeCallBack iSwipeCallBack)
        {
            mISwipeCallback = iSwipeCallBack;
            PanUpdated += OnPanUpdated;
            view.GestureRecognizers.Add(this);
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            View view = (View)sender;
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    translatedX = e.TotalX;
                    translatedY = e.TotalY;
                    break;

                case GestureStatus.Completed:
                    if (Math.Abs(translatedX) > Math.Abs(translatedY))
                    {
                        if (translatedX < 0) mISwipeCallback.onLeftSwipe(view);
                        else mISwipeCallback.onRightSwipe(view);
                    }
                    else if (Math.Abs(translatedY) > Math.Abs(translatedX))
                    {
                        if (translatedY < 0) mISwipeCallback.onTopSwipe(view);
                        else mISwipeCallback.onBottomSwipe(view);
                    }
                    else
                    {
                        mISwipeCallback.onNothingSwiped(view);
                    }
                    translatedX = 0;
                    translatedY = 0;
                    break;
            }
        }
    }
}
