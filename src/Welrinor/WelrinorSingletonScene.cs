/*
 * Same singleton pattern as WelrinorSingletonSafe, for components that belong to one scene.
 * Instance returns the registered instance or searches the scene and never creates an object;
 * nothing is kept with DontDestroyOnLoad. OnDestroy releases the instance, so the next scene's
 * object registers in its Awake or is found on the next access. App pause and quit call Save.
 */
using UnityEngine;

namespace Welrinor
{
	/**
	 * Singleton class that lives and dies with its scene.
	 */
	public class WelrinorSingletonScene<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
		private static object _lock = new object();
		private static bool applicationIsQuitting = false;

		public static bool HasInstance {
			get {
				return _instance != null;
			}
		}

		public static T Instance {
			get {
				if (_instance != null) {
					return _instance;
				}
				lock (_lock) {
					_instance = (T)FindObjectOfType (typeof(T));
				}

				if (_instance == null && !applicationIsQuitting) {
					WelrinorLog.Error ("[SingletonScene] No instance of " + typeof(T) + " in this scene. Child class must call base Awake and OnDestroy");
				}
				return _instance;
			}
		}

		/// <summary>
		/// A subclass that declares its own Awake hides this one and must call it to register.
		/// </summary>
		protected void Awake() {
			if (_instance && _instance != this) { //Destroy same instances
				WelrinorLog.Warn (typeof(T) + " [Welrinor.SingletonScene] Destroying double instance.");
				Destroy (gameObject);
			} else {
				_instance = this as T;
			}
		}

		protected void OnDestroy() {
			if (_instance == this) {
				_instance = null;
			}
		}

		/// <summary>
		/// Pausing the app triggers Save.
		/// </summary>
		void OnApplicationPause(bool value) {
			if (value) {
				Save();
			}
		}

		public void OnApplicationQuit() {
			WelrinorLog.Dbg (typeof(T) + " [Welrinor.SingletonScene] instance is OnApplicationQuit.");
			applicationIsQuitting = true;
			Save ();
		}

		protected virtual void Save() {
			//Override this
		}
	}
}
