/*
 * Thin static wrappers around Unity's SceneManager that load a scene asynchronously, either
 * replacing the open scenes by build index or adding a scene by name.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.SceneManagement;

namespace Welrinor {
	public class WelrinorSceneManager : WelrinorSingleton<WelrinorSceneManager> {

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) {
			return SceneManager.LoadSceneAsync(sceneBuildIndex);
		}

		public static AsyncOperation LoadSceneAsyncAdditive(string sceneName) {
			return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		}

		public void Initialize() {

		}
	}
}
