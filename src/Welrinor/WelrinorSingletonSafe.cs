/*
 * Same singleton pattern as WelrinorSingleton, except that Instance never creates an object. It
 * returns the registered instance or searches the scene, and it logs an error when nothing is
 * found. The instance is expected to come from an object placed in a scene, which Awake registers.
 */
using UnityEngine;

namespace Welrinor {
	/**
	 * Singleton class that stop at changing scenes, used to be WelrinorSingleton.
	 */
	public class WelrinorSingletonSafe<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
		private static object _lock = new object();
		private static bool applicationIsQuitting = false;

		public static bool HasInstance {
			get {
				// Unlike WelrinorSingleton, this does not check the quitting flag.
				return _instance != null;
			}
		}

		public static T Instance {
			get {
				if (_instance != null) {
					return _instance;
				}
				lock (_lock) {
					// The lock covers only the scene search; the result, possibly null, is stored
					// and returned.
					_instance = (T)FindObjectOfType (typeof(T));
				}

				if (_instance == null && !applicationIsQuitting) { 
					//Ignore the tons of errors during onDestroy
					WelrinorLog.Error ("[Singleton] Please initialized the instance of " + typeof(T) + " by dragging prefab in first scene. Child class must call base Awake, OnDestroy and onApplicationQuit");
				}


				return _instance;
			}
		}

		protected void Awake() {
			if (_instance && _instance != this) { //Destroy same instances
				WelrinorLog.Warn (typeof(T) + " [Welrinor.Singleton] Destroying double instance.");
				Destroy (gameObject);
				return;
			} else {
				_instance = this as T;
				// DontDestroyOnLoad works only on root objects, so an instance placed under a
				// parent stays tied to that parent's lifetime.
				if (transform.parent == null) {
					DontDestroyOnLoad (gameObject);	
				}
			}
		}

		void OnApplicationPause(bool value) {
			if (value) {
				Save();
			}
			else {
				RefreshPause();
			}
		}

		public void OnApplicationQuit() {
			WelrinorLog.Dbg (typeof(T) + " [Welrinor.Singleton] instance is OnApplicationQuit.");
			if (!applicationIsQuitting) {
				AppIsQuiting();
				applicationIsQuitting = true;
				Save ();
			}
		}

		protected virtual void AppIsQuiting() {
			//Override this
		}

		protected virtual void Save() {
			//Override this
		}

		protected virtual void RefreshPause() {
			//Override this
		}
	}
}
