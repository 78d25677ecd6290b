using System;
using Android.Runtime;

namespace Com.Google.Ads.Mediation.Unity {
	// The Java interface com.google.ads.mediation.unity.UnityAdapterDelegate; IUnityAdapterDelegateInvoker wraps a Java object implementing it.
	[Register ("com/google/ads/mediation/unity/UnityAdapterDelegate", "", "Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegateInvoker")]
	public partial interface IUnityAdapterDelegate : global::Com.Unity3d.Ads.Mediation.IUnityAdsExtendedListener {
		string PlacementId {
			[Register ("getPlacementId", "()Ljava/lang/String;", "GetGetPlacementIdHandler:Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegateInvoker, UnityAdapter")] get;
		}
	}
}
