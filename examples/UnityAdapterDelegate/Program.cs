// Example of the Unity Ads adapter binding: the Java side makes an object implementing
// com.google.ads.mediation.unity.UnityAdapterDelegate (a stand-in Java proxy that prints each call it gets);
// C# wraps it through GetObject<IUnityAdapterDelegate> and calls it through the generated invoker.
using System;
using System.Linq;
using Android.Runtime;
using Com.Google.Ads.Mediation.Unity;
using Com.Unity3d.Ads;
using Java.Interop;

class Program
{
    static void Main()
    {
        var handle = Jvm.NewProxy((method, args) =>
        {
            Console.WriteLine($"Java {method}({string.Join(", ", args.Select(a => a ?? "null"))})");
            return method == "getPlacementId" ? "rewardedVideo" : null;
        }, "com/google/ads/mediation/unity/UnityAdapterDelegate");

        var adapterDelegate = Java.Lang.Object.GetObject<IUnityAdapterDelegate>(handle, JniHandleOwnership.TransferLocalRef);
        var placement = adapterDelegate.PlacementId;
        Console.WriteLine($"C# PlacementId = {placement}");
        adapterDelegate.OnUnityAdsPlacementStateChanged(placement, UnityAds.PlacementState.Waiting, UnityAds.PlacementState.Ready);
        adapterDelegate.OnUnityAdsReady(placement);
        adapterDelegate.OnUnityAdsStart(placement);
        adapterDelegate.OnUnityAdsClick(placement);
        adapterDelegate.OnUnityAdsFinish(placement, UnityAds.FinishState.Completed);
        adapterDelegate.OnUnityAdsError(UnityAds.UnityAdsError.ShowError, "no network");
        adapterDelegate.Dispose();
    }
}
