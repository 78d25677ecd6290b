// Stand-in for the Unity Ads binding (com.unity3d.ads, an ad service): the listener interfaces the Unity adapter's
// delegate extends, and UnityAds' Java enums as Java.Lang.Object classes whose constants are stand-in Java enum
// constants. Only the members the adapter binding and its example use. The stand-in has no invokers of its own: its
// members' connectors name the handlers of the adapter's invoker, whose generated callbacks cover them.
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Unity3d.Ads
{
    public static class UnityAds
    {
        static T Constant<T>(string className, string name) where T : Java.Lang.Object =>
            Java.Lang.Object.GetObject<T>(Jvm.Constant(className, name), JniHandleOwnership.TransferLocalRef);

        public sealed class PlacementState : Java.Lang.Object
        {
            internal PlacementState(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
            public static PlacementState Ready => Constant<PlacementState>("com/unity3d/ads/UnityAds$PlacementState", "READY");
            public static PlacementState Waiting => Constant<PlacementState>("com/unity3d/ads/UnityAds$PlacementState", "WAITING");
        }

        public sealed class UnityAdsError : Java.Lang.Object
        {
            internal UnityAdsError(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
            public static UnityAdsError ShowError => Constant<UnityAdsError>("com/unity3d/ads/UnityAds$UnityAdsError", "SHOW_ERROR");
        }

        public sealed class FinishState : Java.Lang.Object
        {
            internal FinishState(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
            public static FinishState Completed => Constant<FinishState>("com/unity3d/ads/UnityAds$FinishState", "COMPLETED");
        }
    }

    public interface IUnityAdsListener : IJavaObject
    {
        [Register("onUnityAdsError", "(Lcom/unity3d/ads/UnityAds$UnityAdsError;Ljava/lang/String;)V", "GetOnUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_Handler:Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegateInvoker, UnityAdapter")]
        void OnUnityAdsError(UnityAds.UnityAdsError p0, string p1);
        [Register("onUnityAdsFinish", "(Ljava/lang/String;Lcom/unity3d/ads/UnityAds$FinishState;)V", "GetOnUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_Handler:Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegateInvoker, UnityAdapter")]
        void OnUnityAdsFinish(string p0, UnityAds.FinishState p1);
        [Register("onUnityAdsReady", "(Ljava/lang/String;)V", "GetOnUnityAdsReady_Ljava_lang_String_Handler:Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegateInvoker, UnityAdapter")]
        void OnUnityAdsReady(string p0);
        [Register("onUnityAdsStart", "(Ljava/lang/String;)V", "GetOnUnityAdsStart_Ljava_lang_String_Handler:Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegateInvoker, UnityAdapter")]
        void OnUnityAdsStart(string p0);
    }
}

namespace Com.Unity3d.Ads.Mediation
{
    public interface IUnityAdsExtendedListener : IUnityAdsListener
    {
        [Register("onUnityAdsClick", "(Ljava/lang/String;)V", "GetOnUnityAdsClick_Ljava_lang_String_Handler:Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegateInvoker, UnityAdapter")]
        void OnUnityAdsClick(string p0);
        [Register("onUnityAdsPlacementStateChanged", "(Ljava/lang/String;Lcom/unity3d/ads/UnityAds$PlacementState;Lcom/unity3d/ads/UnityAds$PlacementState;)V", "GetOnUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_Handler:Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegateInvoker, UnityAdapter")]
        void OnUnityAdsPlacementStateChanged(string p0, UnityAds.PlacementState p1, UnityAds.PlacementState p2);
    }
}
