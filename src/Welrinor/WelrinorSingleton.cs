/*
 * Gives each component type T one lazily created instance that survives scene loads, and forwards
 * app pause and quit events to overridable hooks. Instance first looks for an existing T in the
 * scene and creates a new GameObject only when none is found, while Awake destroys any later
 * duplicate. Because the fields are static inside a generic class, every T has its own instance
 * and its own quitting flag. Once quitting has begun, Instance returns null and HasInstance
 * returns false.
 */
using UnityEngine;

namespace Welrinor
{
	/**
	 * Singleton class that stop at changing scenes
	 */
	public class WelrinorSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
		private static object _lock = new object();
		private static bool applicationIsQuitting = false;

		public static bool HasInstance {
			get {
				if (applicationIsQuitting) {
					WelrinorLog.Dbg (typeof(T) + " [Welrinor.Singleton] is already destroyed. Returning false in hasinstance.");
					return false;
				}
				return _instance != null;
			}
		}
			
		public static T Instance {
			get {
				if (applicationIsQuitting) {
					WelrinorLog.Error (typeof(T) + " [Welrinor.Singleton] is already destroyed. Returning null. Please check HasInstance first before accessing instance in destructor.");
					return null;
				}

				lock (_lock) {
					if (_instance == null) {
						_instance = (T)FindObjectOfType (typeof(T));
				
						if (_instance == null && !applicationIsQuitting) { 
							//Ignore the tons of errors during onDestroy

							GameObject singleton = new GameObject ();
							_instance = singleton.AddComponent<T> ();
							singleton.name = typeof(T) + " [Welrinor.Singleton]";
							WelrinorLog.Dbg (typeof(T) + " [Welrinor.Singleton] instance created.");

							DontDestroyOnLoad (singleton);
						}
					}
					return _instance;
				}
			}
		}

		/// <summary>
		/// A subclass that declares its own Awake hides this one and must call it, or the object is
		/// neither registered nor kept across scenes.
		/// </summary>
		protected void Awake() {
			if (_instance && _instance != this) { //Destroy same instances
				WelrinorLog.Dbg (typeof(T) + " [Welrinor.Singleton] Destroying double instance: " + gameObject.name);
				Destroy (gameObject);

			} else {
				_instance = this as T;
				DontDestroyOnLoad (gameObject);
			}
		}

		protected bool IsMe() {
			return _instance == this;
		}

		/// <summary>
		/// Pausing triggers Save; resuming triggers RefreshPause.
		/// </summary>
		public void OnApplicationPause(bool value) {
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
				// The flag is set before Save runs, so a Save override that reads Instance gets
				// null and must use its own fields instead.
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
