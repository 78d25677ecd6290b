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

        [Fact]
        public void ValidateRefusesAnObjectOfAnotherClass()
        {
            var other = Jvm.NewProxy((method, args) => null, "com/unity3d/ads/IUnityAdsListener");
            var e = Assert.Throws<InvalidCastException>(() => Java.Lang.Object.GetObject<IUnityAdapterDelegate>(other, JniHandleOwnership.DoNotTransfer));
            Assert.Contains("to type 'com.google.ads.mediation.unity.UnityAdapterDelegate'", e.Message);
        }
    }
}
