/*
 * Loads sprites and audio clips from bundle files in the streaming assets folder and keeps the
 * last background and the last music track. A request whose name matches the cached object's name
 * returns it without disk access. Any other name reloads the whole bundle file, takes the asset
 * and unloads the bundle with Unload(false), which keeps the loaded asset alive. A failed load
 * returns null and clears the cache, so the next call tries again.
 */
using UnityEngine;
using System.IO;

namespace Welrinor{
	
	public class WelrinorAssetBundleManager : WelrinorSingleton<WelrinorAssetBundleManager>{
		public const string GAME_BG_BUNDLE_NAME = "ingamebg";

		private Sprite lastGameBg;

		public Sprite GetGameBg(string fileName){
			// Only one entry is kept for each kind, so alternating between two names reloads the
			// bundle every time.
			if (lastGameBg != null && fileName == lastGameBg.name) {
				Debug.Log ("-- i have it cached --");
				return lastGameBg;
			} else {
				lastGameBg = Get<Sprite>( fileName, GAME_BG_BUNDLE_NAME );
				return lastGameBg;
			}
		}

		public const string GAME_MUSIC_BUNDLE_NAME = "ingamemusic";

		private AudioClip lastGameMusic;
		public AudioClip GetGameMusic(string fileName){
			if (lastGameMusic != null && fileName == lastGameMusic.name) {
				Debug.Log ("-- i have it cached --");
				return lastGameMusic;
			} else {
				lastGameMusic = Get<AudioClip>( fileName, GAME_MUSIC_BUNDLE_NAME );
				return lastGameMusic;
			}
		}

		private T Get<T>(string fileName, string bundleName, bool autoUnload = true) where T:Object{
			Debug.Log ("Loading : " + fileName + " from " + bundleName);
			var bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath,bundleName));
			if(bundle == null){
				Debug.Log("Failed to load AssetBundle:"+ bundleName);
				return null;
			}
			var request = bundle.LoadAsset<T>(fileName);
			if( autoUnload ){
				bundle.Unload (false);
			}
			return request;
		}
	}
}
