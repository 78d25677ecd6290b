// Example of the Unity Ads adapter binding, both ways. First the Java side makes an object implementing
// com.google.ads.mediation.unity.UnityAdapterDelegate (a stand-in Java proxy that prints each call it gets);
// C# wraps it through GetObject<IUnityAdapterDelegate> and calls it through the generated invoker. Then a C# class
// implements IUnityAdapterDelegate; its Java peer is handed to the Java side, which calls each of its members by
// name and signature, and the invoker's n_ callbacks hand each call to the C# object.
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

        // The Java side holds the C# implementer's peer and calls it.
        var implementer = new CSharpAdapterDelegate("interstitial");
        var peer = implementer.Handle;
        var id = (string)Jvm.CallMethod(peer, "getPlacementId", "()Ljava/lang/String;");
        Console.WriteLine($"Java getPlacementId() = {id}");
        const string state = "com/unity3d/ads/UnityAds$PlacementState";
        Jvm.CallMethod(peer, "onUnityAdsPlacementStateChanged", "(Ljava/lang/String;Lcom/unity3d/ads/UnityAds$PlacementState;Lcom/unity3d/ads/UnityAds$PlacementState;)V",
            id, Jvm.Constant(state, "WAITING"), Jvm.Constant(state, "READY"));
        Jvm.CallMethod(peer, "onUnityAdsReady", "(Ljava/lang/String;)V", id);
        Jvm.CallMethod(peer, "onUnityAdsStart", "(Ljava/lang/String;)V", id);
        Jvm.CallMethod(peer, "onUnityAdsClick", "(Ljava/lang/String;)V", id);
        Jvm.CallMethod(peer, "onUnityAdsFinish", "(Ljava/lang/String;Lcom/unity3d/ads/UnityAds$FinishState;)V",
            id, Jvm.Constant("com/unity3d/ads/UnityAds$FinishState", "COMPLETED"));
        Jvm.CallMethod(peer, "onUnityAdsError", "(Lcom/unity3d/ads/UnityAds$UnityAdsError;Ljava/lang/String;)V",
            Jvm.Constant("com/unity3d/ads/UnityAds$UnityAdsError", "SHOW_ERROR"), "no fill for " + id);
        implementer.Dispose();
    }
}

// A C# implementer of the Java interface: it prints what each call from Java brings.
class CSharpAdapterDelegate : Java.Lang.Object, IUnityAdapterDelegate
{
    readonly string placement;
    public CSharpAdapterDelegate(string placement) { this.placement = placement; }

    public string PlacementId => placement;
    public void OnUnityAdsPlacementStateChanged(string p0, UnityAds.PlacementState p1, UnityAds.PlacementState p2) =>
        Console.WriteLine($"C# OnUnityAdsPlacementStateChanged({p0}, {p1} -> {p2})");
    public void OnUnityAdsReady(string p0) => Console.WriteLine($"C# OnUnityAdsReady({p0}): {(p0 == placement ? "ours" : "another placement")}");
    public void OnUnityAdsStart(string p0) => Console.WriteLine($"C# OnUnityAdsStart({p0})");
    public void OnUnityAdsClick(string p0) => Console.WriteLine($"C# OnUnityAdsClick({p0})");
    public void OnUnityAdsFinish(string p0, UnityAds.FinishState p1) => Console.WriteLine($"C# OnUnityAdsFinish({p0}, {p1})");
    public void OnUnityAdsError(UnityAds.UnityAdsError p0, string p1) => Console.WriteLine($"C# OnUnityAdsError({p0}, \"{p1}\")");
}
