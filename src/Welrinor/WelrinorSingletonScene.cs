/*
 * WelrinorSingletonSafe for components that belong to one scene: Instance returns the registered
 * instance or searches the scene and never creates an object, and pause and quit call Save, but
 * nothing is kept with DontDestroyOnLoad, so the object dies with its scene and the next scene's
 * object is found on the next access.
 */
using UnityEngine;

namespace Welrinor
{
	/**
	 * Singleton class that lives and dies with its scene.
	 */
	public class WelrinorSingletonScene<T> : WelrinorSingletonSafe<T> where T : MonoBehaviour
	{
		/// <summary>
		/// A subclass that declares its own Awake hides this one and must call it to register.
		/// </summary>
		protected new void Awake() {
			if (Instance != this) { //Destroy same instances
				WelrinorLog.Warn (typeof(T) + " [Welrinor.SingletonScene] Destroying double instance.");
				Destroy (gameObject);
			}
		}

		/// <summary>
		/// A destroyed instance counts as none, so there is nothing to release; subclasses call it
		/// from their own OnDestroy.
		/// </summary>
		protected void OnDestroy() {
			//Nothing to release
		}
	}
}
