// The start: does Unity's part. Places the first scene and registers the later ones (Scenes), runs the frame loop
// for the seconds given on the command line (default 5), then quits through Application.Quit so the managers save.
// It logs the scene loads and, once the Loader is gone, whether the home screen is shown.
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Welrinor;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
			SceneManager.sceneLoaded += (scene, mode) => Debug.Log("[Host] scene " + scene.buildIndex + " (" + scene.name + ") loaded");
			Scenes.Register();
			var loader = Object.FindObjectOfType<Loader>();
			if (EngineLoop.RunUntil(() => loader == null, seconds))
			{
				var home = Object.FindObjectOfType<HomeCanvas>();
				Debug.Log("[Host] Loader done at " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s: HomeCanvas " +
					(home != null && home.gameObject.activeInHierarchy ? "shown" : "missing") + ", loading screen " +
					(WelrinorSingletonSafe<WelrinorLoading>.Instance.content.activeSelf ? "shown" : "hidden"));
			}
			EngineLoop.RunFor(seconds - Time.unscaledTime);
			Debug.Log("[Host] quitting after " + seconds + " s");
			Application.Quit();
			EngineLoop.Frame();
			return 0;
		}
	}
}
