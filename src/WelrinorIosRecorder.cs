using UnityEngine;
using Welrinor;
public class WelrinorIosRecorder : WelrinorSingleton<WelrinorIosRecorder> {

	protected override void RefreshPause ()
	{
		base.RefreshPause ();
		Initialize ();
	}

	public void Initialize () {
		#if UNITY_IOS && !UNITY_EDITOR
		TestFlightNative.recordCanceled += (cancel) => {
				
		};

		TestFlightNative.recordComplete += (error) => {

		};
		#endif
	}

	public bool IsRecording {
		get {
			#if UNITY_IOS && !UNITY_EDITOR
			return TestFlightNative.isRecording();
			#else 
			return false;
			#endif
		}
	}

	public bool ShouldRecord {
		get {
			return false;
		}
	}

	public bool HasRecording {
		get {
		#if UNITY_IOS && !UNITY_EDITOR
			return TestFlightNative.haveRecording();
		#else 
			return false;
		#endif
		}
	}

	public bool CanRecord {
		get {
		#if UNITY_IOS && !UNITY_EDITOR
			return TestFlightNative.hasRecordingSupport() && TestFlightNative.checkRecordingEnabled ();
		#else 
			return false;
		#endif
		}
	}

	public void StartRec () {
		#if UNITY_IOS  && !UNITY_EDITOR
		TestFlightNative.startRecording (30);
		#endif
	}

	public void StopRec () {
		#if UNITY_IOS && !UNITY_EDITOR 
		TestFlightNative.stopRecording ();
		#endif
	}

	public void ShareRec () {
		#if UNITY_IOS && !UNITY_EDITOR 
		TestFlightNative.shareRecording();
        #endif
	}
}
