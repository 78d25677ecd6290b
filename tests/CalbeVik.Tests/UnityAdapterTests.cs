using System;
using System.Collections.Generic;
using Android.Runtime;
using Com.Google.Ads.Mediation.Unity;
using Com.Unity3d.Ads;
using Java.Interop;
using Xunit;

namespace CalbeVik.Tests
{
    public class UnityAdapterTests
    {
        [Fact]
        public void TheInvokerCallsReachTheJavaObjectWithTheirArguments()
        {
            var calls = new List<string>();
            var handle = Jvm.NewProxy((method, args) =>
            {
                calls.Add(method + "(" + string.Join(",", args) + ")");
                return method == "getPlacementId" ? "video" : null;
            }, "com/google/ads/mediation/unity/UnityAdapterDelegate");
            var adapterDelegate = Java.Lang.Object.GetObject<IUnityAdapterDelegate>(handle, JniHandleOwnership.TransferLocalRef);

            Assert.Equal("video", adapterDelegate.PlacementId);
            adapterDelegate.OnUnityAdsPlacementStateChanged("p", UnityAds.PlacementState.Waiting, UnityAds.PlacementState.Ready);
            adapterDelegate.OnUnityAdsReady("p");
            adapterDelegate.OnUnityAdsStart("p");
            adapterDelegate.OnUnityAdsClick("p");
            adapterDelegate.OnUnityAdsFinish("p", UnityAds.FinishState.Completed);
            adapterDelegate.OnUnityAdsError(UnityAds.UnityAdsError.ShowError, null);

            Assert.Equal(new[] { "getPlacementId()", "onUnityAdsPlacementStateChanged(p,WAITING,READY)", "onUnityAdsReady(p)",
                "onUnityAdsStart(p)", "onUnityAdsClick(p)", "onUnityAdsFinish(p,COMPLETED)", "onUnityAdsError(SHOW_ERROR,)" }, calls);
        }

        // A C# implementer of the Java interface: it records each call that reaches it.
        class Implementer : Java.Lang.Object, IUnityAdapterDelegate
        {
            public readonly List<string> Calls = new List<string>();
            public string PlacementId => "video";
            public void OnUnityAdsPlacementStateChanged(string p0, UnityAds.PlacementState p1, UnityAds.PlacementState p2) => Calls.Add($"StateChanged({p0},{p1},{p2})");
            public void OnUnityAdsReady(string p0) => Calls.Add($"Ready({p0})");
            public void OnUnityAdsStart(string p0) => Calls.Add($"Start({p0})");
            public void OnUnityAdsClick(string p0) => Calls.Add($"Click({p0})");
            public void OnUnityAdsFinish(string p0, UnityAds.FinishState p1) => Calls.Add($"Finish({p0},{p1})");
            public void OnUnityAdsError(UnityAds.UnityAdsError p0, string p1) => Calls.Add($"Error({p0},{p1})");
        }

        [Fact]
        public void JavaCallsOnACSharpImplementerReachItWithTheirArguments()
        {
            var implementer = new Implementer();
            var peer = implementer.Handle;
            var javaInterface = new XAPeerMembers("com/google/ads/mediation/unity/UnityAdapterDelegate", typeof(IUnityAdapterDelegate)).JniPeerType.PeerReference.Handle;
            Assert.True(JNIEnv.IsInstanceOf(peer, javaInterface));
            Assert.Same(implementer, Java.Lang.Object.GetObject<IUnityAdapterDelegate>(peer, JniHandleOwnership.DoNotTransfer));

            Assert.Equal("video", Jvm.CallMethod(peer, "getPlacementId", "()Ljava/lang/String;"));
            const string state = "com/unity3d/ads/UnityAds$PlacementState";
            Jvm.CallMethod(peer, "onUnityAdsPlacementStateChanged", "(Ljava/lang/String;Lcom/unity3d/ads/UnityAds$PlacementState;Lcom/unity3d/ads/UnityAds$PlacementState;)V",
                "p", Jvm.Constant(state, "WAITING"), Jvm.Constant(state, "READY"));
            Jvm.CallMethod(peer, "onUnityAdsReady", "(Ljava/lang/String;)V", "p");
            Jvm.CallMethod(peer, "onUnityAdsStart", "(Ljava/lang/String;)V", "q");
            Jvm.CallMethod(peer, "onUnityAdsClick", "(Ljava/lang/String;)V", "r");
            Jvm.CallMethod(peer, "onUnityAdsFinish", "(Ljava/lang/String;Lcom/unity3d/ads/UnityAds$FinishState;)V", "p", Jvm.Constant("com/unity3d/ads/UnityAds$FinishState", "COMPLETED"));
            Jvm.CallMethod(peer, "onUnityAdsError", "(Lcom/unity3d/ads/UnityAds$UnityAdsError;Ljava/lang/String;)V", Jvm.Constant("com/unity3d/ads/UnityAds$UnityAdsError", "SHOW_ERROR"), "no fill");

            Assert.Equal(new[] { "StateChanged(p,WAITING,READY)", "Ready(p)", "Start(q)", "Click(r)", "Finish(p,COMPLETED)", "Error(SHOW_ERROR,no fill)" }, implementer.Calls);
        }

        [Fact]
        public void ValidateRefusesAnObjectOfAnotherClass()
        {
            var other = Jvm.NewProxy((method, args) => null, "com/unity3d/ads/IUnityAdsListener");
            var e = Assert.Throws<InvalidCastException>(() => Java.Lang.Object.GetObject<IUnityAdapterDelegate>(other, JniHandleOwnership.DoNotTransfer));
            Assert.Contains("to type 'com.google.ads.mediation.unity.UnityAdapterDelegate'", e.Message);
        }
    }
}
