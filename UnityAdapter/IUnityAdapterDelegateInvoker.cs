/*
 * Wraps a Java object that implements com/google/ads/mediation/unity/UnityAdapterDelegate so
 * managed code can use it through the IUnityAdapterDelegate interface. It also supplies the native
 * callbacks through which Java reaches a managed implementation of that interface. Outgoing calls
 * resolve a JNI method ID against the object's class on first use, convert string arguments to
 * Java strings, call through JNIEnv and then delete those temporary strings. Incoming calls enter
 * through static n_ methods, each reached via a lazily created, cached delegate; these turn raw
 * handles back into managed objects and forward to the listener methods. The class reference taken
 * in the constructor serves every method-ID lookup and is released on Dispose.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;


namespace Com.Google.Ads.Mediation.Unity {
	/// <summary>
	/// Binds this type to the Java interface name; DoNotGenerateAcw=true stops a Java callable
	/// wrapper class from being emitted for it.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/ads/mediation/unity/UnityAdapterDelegate", DoNotGenerateAcw=true)]
	internal class IUnityAdapterDelegateInvoker : global::Java.Lang.Object, global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate {

		/// <summary>
		/// Handle of the interface class held by _members, so it is shared by all instances; only
		/// Validate uses it, while per-instance lookups use class_ref instead.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Global reference to the concrete runtime class of the wrapped object. Every method-ID
		/// lookup below resolves against it, so it must stay valid until Dispose deletes it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for the handle, reusing an existing one where the runtime has
		/// it; transfer tells whether the caller's reference is handed over. The new modifier hides
		/// the base static of the same name.
		/// </summary>
		public static new global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the constructor's base call, so an incompatible handle is rejected before
		/// the base constructor sees it. For example, a java.lang.String handle throws
		/// InvalidCastException naming java.lang.String and the interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
				                                               JNIEnv.GetClassNameFromInstance (handle), "com.google.ads.mediation.unity.UnityAdapterDelegate"));
			return handle;
		}

		/// <summary>
		/// Releases this wrapper's own class reference before the base class tears down the object
		/// handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// Zeroing after the delete means a second Dispose call finds IntPtr.Zero and skips the
			// delete.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs first, then the base constructor adopts the handle according to transfer,
		/// and only then is the class reference taken from the now-valid Handle.
		/// </summary>
		public IUnityAdapterDelegateInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which would lapse when the current JNI
			// frame ends.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			// A global reference survives across calls and threads, which the cached method IDs
			// depend on.
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local copy is no longer needed once the global one exists; deleting it keeps the
			// local reference table from filling.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Static cache for the callback delegate, shared by all instances of this type.
		/// </summary>
		static Delegate cb_getPlacementId;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate on first request and returns the same instance afterwards; holding
		/// it in a static field keeps it reachable for as long as native code may call it.
		/// </summary>
		static Delegate GetGetPlacementIdHandler ()
		{
			if (cb_getPlacementId == null)
				cb_getPlacementId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPlacementId);
			return cb_getPlacementId;
		}

		/// <summary>
		/// Java-to-managed entry for getPlacementId. native__this is borrowed (DoNotTransfer), so
		/// it is neither kept nor deleted here.
		/// </summary>
		static IntPtr n_GetPlacementId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The new Java string is returned as a local reference for the Java caller to own.
			return JNIEnv.NewString (__this.PlacementId);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID, zero until the first call resolves it; each listener method
		/// below has one like it.
		/// </summary>
		IntPtr id_getPlacementId;
		public unsafe string PlacementId {
			get {
				if (id_getPlacementId == IntPtr.Zero)
					id_getPlacementId = JNIEnv.GetMethodID (class_ref, "getPlacementId", "()Ljava/lang/String;");
				// CallObjectMethod yields a local reference; TransferLocalRef lets GetString
				// release it after copying the text into a managed string.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_getPlacementId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_onUnityAdsClick_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnUnityAdsClick_Ljava_lang_String_Handler ()
		{
			if (cb_onUnityAdsClick_Ljava_lang_String_ == null)
				cb_onUnityAdsClick_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnUnityAdsClick_Ljava_lang_String_);
			return cb_onUnityAdsClick_Ljava_lang_String_;
		}

		/// <summary>
		/// Forwards a Java click callback to the managed implementation through its
		/// IUnityAdsExtendedListener interface.
		/// </summary>
		static void n_OnUnityAdsClick_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The string argument belongs to the Java caller, so it is copied without taking
			// ownership.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			((global::Com.Unity3d.Ads.Mediation.IUnityAdsExtendedListener) __this).OnUnityAdsClick (p0);
		}
#pragma warning restore 0169

		IntPtr id_onUnityAdsClick_Ljava_lang_String_;
		/// <summary>
		/// Managed-to-Java call: resolve the ID if needed, box the argument, invoke, then release
		/// the temporary.
		/// </summary>
		public unsafe void OnUnityAdsClick (string p0)
		{
			if (id_onUnityAdsClick_Ljava_lang_String_ == IntPtr.Zero)
				id_onUnityAdsClick_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onUnityAdsClick", "(Ljava/lang/String;)V");
			// A fresh Java string is needed because JNI arguments must be Java references, not
			// managed strings.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// One JValue slot per Java parameter, in signature order; stack allocation avoids a
			// heap buffer for each call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onUnityAdsClick_Ljava_lang_String_, __args);
			// Deleted after the call because the Java string was created here solely for the
			// argument.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_onUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_;
#pragma warning disable 0169
		static Delegate GetOnUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_Handler ()
		{
			if (cb_onUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_ == null)
				cb_onUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_);
			return cb_onUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_;
		}

		/// <summary>
		/// Receives a placement ID and two PlacementState objects from Java, rebuilds each as
		/// managed values, and forwards them in the same order.
		/// </summary>
		static void n_OnUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// PlacementState arguments are wrapped as managed peers without taking ownership of
			// the caller's references.
			global::Com.Unity3d.Ads.UnityAds.PlacementState p1 = global::Java.Lang.Object.GetObject<global::Com.Unity3d.Ads.UnityAds.PlacementState> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Unity3d.Ads.UnityAds.PlacementState p2 = global::Java.Lang.Object.GetObject<global::Com.Unity3d.Ads.UnityAds.PlacementState> (native_p2, JniHandleOwnership.DoNotTransfer);
			((global::Com.Unity3d.Ads.Mediation.IUnityAdsExtendedListener) __this).OnUnityAdsPlacementStateChanged (p0, p1, p2);
		}
#pragma warning restore 0169

		IntPtr id_onUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_;
		/// <summary>
		/// Sends three arguments to Java; only the string is converted, the two PlacementState
		/// values already carry Java handles.
		/// </summary>
		public unsafe void OnUnityAdsPlacementStateChanged (string p0, global::Com.Unity3d.Ads.UnityAds.PlacementState p1, global::Com.Unity3d.Ads.UnityAds.PlacementState p2)
		{
			if (id_onUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_ == IntPtr.Zero)
				id_onUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_ = JNIEnv.GetMethodID (class_ref, "onUnityAdsPlacementStateChanged", "(Ljava/lang/String;Lcom/unity3d/ads/UnityAds$PlacementState;Lcom/unity3d/ads/UnityAds$PlacementState;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (native_p0);
			// Built from the managed object's existing Java handle, so no new reference is created
			// and none needs deleting afterwards.
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onUnityAdsPlacementStateChanged_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_PlacementState_Lcom_unity3d_ads_UnityAds_PlacementState_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_onUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_Handler ()
		{
			if (cb_onUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_ == null)
				cb_onUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_);
			return cb_onUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_;
		}

		/// <summary>
		/// The error object comes first and the message second, matching the Java signature
		/// (UnityAdsError, String).
		/// </summary>
		static void n_OnUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Unity3d.Ads.UnityAds.UnityAdsError p0 = global::Java.Lang.Object.GetObject<global::Com.Unity3d.Ads.UnityAds.UnityAdsError> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			((global::Com.Unity3d.Ads.IUnityAdsListener) __this).OnUnityAdsError (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_;
		/// <summary>
		/// Because the string is the second parameter, native_p1 is the only temporary created and
		/// deleted here.
		/// </summary>
		public unsafe void OnUnityAdsError (global::Com.Unity3d.Ads.UnityAds.UnityAdsError p0, string p1)
		{
			if (id_onUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_ == IntPtr.Zero)
				id_onUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onUnityAdsError", "(Lcom/unity3d/ads/UnityAds$UnityAdsError;Ljava/lang/String;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			// The UnityAdsError goes in slot 0 directly from its handle, and the converted message
			// follows in slot 1.
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onUnityAdsError_Lcom_unity3d_ads_UnityAds_UnityAdsError_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static Delegate cb_onUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_;
#pragma warning disable 0169
		static Delegate GetOnUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_Handler ()
		{
			if (cb_onUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_ == null)
				cb_onUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_);
			return cb_onUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_;
		}

		/// <summary>
		/// Rebuilds the placement ID and FinishState from borrowed handles and forwards them
		/// through IUnityAdsListener.
		/// </summary>
		static void n_OnUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Unity3d.Ads.UnityAds.FinishState p1 = global::Java.Lang.Object.GetObject<global::Com.Unity3d.Ads.UnityAds.FinishState> (native_p1, JniHandleOwnership.DoNotTransfer);
			((global::Com.Unity3d.Ads.IUnityAdsListener) __this).OnUnityAdsFinish (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_;
		/// <summary>
		/// The string fills slot 0 and the FinishState handle slot 1, matching
		/// "(Ljava/lang/String;Lcom/unity3d/ads/UnityAds$FinishState;)V".
		/// </summary>
		public unsafe void OnUnityAdsFinish (string p0, global::Com.Unity3d.Ads.UnityAds.FinishState p1)
		{
			if (id_onUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_ == IntPtr.Zero)
				id_onUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_ = JNIEnv.GetMethodID (class_ref, "onUnityAdsFinish", "(Ljava/lang/String;Lcom/unity3d/ads/UnityAds$FinishState;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onUnityAdsFinish_Ljava_lang_String_Lcom_unity3d_ads_UnityAds_FinishState_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_onUnityAdsReady_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnUnityAdsReady_Ljava_lang_String_Handler ()
		{
			if (cb_onUnityAdsReady_Ljava_lang_String_ == null)
				cb_onUnityAdsReady_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnUnityAdsReady_Ljava_lang_String_);
			return cb_onUnityAdsReady_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed entry for the ready callback; takes one borrowed string handle.
		/// </summary>
		static void n_OnUnityAdsReady_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			((global::Com.Unity3d.Ads.IUnityAdsListener) __this).OnUnityAdsReady (p0);
		}
#pragma warning restore 0169

		IntPtr id_onUnityAdsReady_Ljava_lang_String_;
		/// <summary>
		/// Same sequence as the other single-string calls, with its own cached ID for
		/// "onUnityAdsReady".
		/// </summary>
		public unsafe void OnUnityAdsReady (string p0)
		{
			if (id_onUnityAdsReady_Ljava_lang_String_ == IntPtr.Zero)
				id_onUnityAdsReady_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onUnityAdsReady", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onUnityAdsReady_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_onUnityAdsStart_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnUnityAdsStart_Ljava_lang_String_Handler ()
		{
			if (cb_onUnityAdsStart_Ljava_lang_String_ == null)
				cb_onUnityAdsStart_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnUnityAdsStart_Ljava_lang_String_);
			return cb_onUnityAdsStart_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed entry for the start callback; the string is copied before forwarding.
		/// </summary>
		static void n_OnUnityAdsStart_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Google.Ads.Mediation.Unity.IUnityAdapterDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			((global::Com.Unity3d.Ads.IUnityAdsListener) __this).OnUnityAdsStart (p0);
		}
#pragma warning restore 0169

		IntPtr id_onUnityAdsStart_Ljava_lang_String_;
		/// <summary>
		/// Managed-to-Java start notification; the ID is resolved against class_ref on first use
		/// and reused after that.
		/// </summary>
		public unsafe void OnUnityAdsStart (string p0)
		{
			if (id_onUnityAdsStart_Ljava_lang_String_ == IntPtr.Zero)
				id_onUnityAdsStart_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onUnityAdsStart", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onUnityAdsStart_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Member table keyed by the Java interface name and this type; it provides java_class_ref
		/// for Validate and the managed type for ThresholdType.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/ads/mediation/unity/UnityAdapterDelegate", typeof (IUnityAdapterDelegateInvoker));
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Hands the base class the concrete runtime class rather than the interface class, so its
		/// lookups match the wrapped object.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports this invoker type, taken from _members, as the managed type paired with
		/// ThresholdClass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

	}
}
