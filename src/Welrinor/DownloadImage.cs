using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Welrinor
{

	/// <summary>
	/// Manages downloading of images to be used in the game from a url server. Caches to a local file and memory.
	/// Automatically cleans up cached files every 15 days.
	/// </summary>
	public class DownloadImage : WelrinorSingleton<DownloadImage>
	{
		public const string FOLDER_NAME = "img";

		private const int MAX_CACHE_HOURS = 120; // # of hours image still refreshed at server download
		private const int MAX_DAYS = 15; // Clean cache after 15 days
		private const TextureFormat FORMAT = TextureFormat.RGBA4444;

		private string prefixPath;

		private const float MAX_WAIT_SEC = 10f;

		private static volatile bool isDownloading = false;

		#region Memory usage
		// in memory images
		private Dictionary<string, Texture2D> memCache = new Dictionary<string, Texture2D>();

		public bool IsValidTex2D(Texture2D tex2D)
		{
			return tex2D != null && tex2D.width >= 32;
		}
		#endregion

		#region Local Images usage
		public void Initialize()
		{
		}

		private void Start()
		{
			// Delete all images if image is too old
			string path_temp = Application.persistentDataPath + "/" + FOLDER_NAME;
			if (!PlayerPrefs.HasKey("LastClean"))
				WelrinorPlayerPrefs.SetDate("LastClean", DateTime.Now);
			if (DateTime.Now.Subtract(WelrinorPlayerPrefs.GetDate("LastClean", DateTime.Now)).TotalDays > MAX_DAYS)
				Clear();

			if (!Directory.Exists(path_temp))
				Directory.CreateDirectory(path_temp);
		}

		public void Clear()
		{
			string path_temp = Application.persistentDataPath + "/" + FOLDER_NAME;
			if (Directory.Exists(path_temp))
			{
				WelrinorLog.Warn("Deleting: " + path_temp);
				Directory.Delete(path_temp, true);
			}

			WelrinorPlayerPrefs.SetDate("LastClean", DateTime.Now);
		}

		private string GetCleanedUrl(string url)
		{
			try
			{
				var uri = new Uri(url);
				return WWW.EscapeURL(uri.Authority + uri.AbsolutePath);
			}
			catch (Exception e)
			{
				WelrinorLog.Error("Invalid Url: " + e.Message);
				return url;
			}
		}

		private string GetPersistentFilePath(string url)
		{
			if (string.IsNullOrEmpty(prefixPath))
				prefixPath = Application.persistentDataPath + "/" + FOLDER_NAME + "/";

			return prefixPath + GetCleanedUrl(url);
		}

		public void DownloadValid(string url, System.Action<Texture2D> downloaded, bool memory = false)
		{
			Download(url, (res) =>
				{
					if (IsValidTex2D(res))
					{
						downloaded.Invoke(res);
					}
					else if (res != null)
					{
						// Destroy unused pic
						UnityEngine.Object.Destroy(res);
						WelrinorLog.Warn("Invalid photo downloaded: " + url);
					}
				}, memory);
		}

		/** Try to load image from location. If exist but too old, try downloading it. 
         * Returns TRUE if found and still fresh, and FALSE otherwise */

		private bool TryReadFromCache(string url, System.Action<Texture2D> downloaded, bool memory = false)
		{
			// check and see if in memory first
			if (memCache.ContainsKey(url) && IsValidTex2D(memCache[url]))
			{
				downloaded.Invoke(memCache[url]);
				return true;
			}

			try
			{
				string filePath = GetPersistentFilePath(url);
				if (File.Exists(filePath))
				{
					Texture2D texture2D = new Texture2D(2, 2, FORMAT, false);
					texture2D.LoadImage(File.ReadAllBytes(filePath));

					if (IsValidTex2D(texture2D))
					{
						// A stale file is shown but kept out of memory, so the download below refreshes it.
						if (memory && DateTime.UtcNow.Subtract(File.GetLastWriteTimeUtc(filePath)).TotalHours < MAX_CACHE_HOURS)
						{
							AddToMemory(url, texture2D);
						}

						downloaded.Invoke(texture2D);

						// if file valid
						if (DateTime.UtcNow.Subtract(File.GetLastWriteTimeUtc(filePath)).TotalHours < MAX_CACHE_HOURS)
							return true;
					}

				}
			}
			catch (Exception e)
			{
				WelrinorLog.Warn("Error when image caching: " + e.Message);
			}

			return false;
		}
		#endregion

		public void Download(string url, System.Action<Texture2D> downloaded, bool memory = false)
		{
			if (string.IsNullOrEmpty(url) || downloaded == null)
			{
				WelrinorLog.Error("DownloadImageInternal- Download: url is empty");
				if (downloaded != null)
					downloaded.Invoke(null);
				return;
			}


			// read from cache
			if (TryReadFromCache(url, downloaded, memory))
			{
				return;
			}

			StartCoroutine(DownloadImageInternal(url, downloaded, memory));
		}

		private void AddToMemory(string url, Texture2D downloadedTexture)
		{
			// add to memory
			if (memCache.ContainsKey(url))
			{
				if (memCache[url] != null)
					UnityEngine.Object.Destroy(memCache[url]);

				memCache.Remove(url);
			}

			memCache.Add(url, downloadedTexture);
		}


		private IEnumerator DownloadImageInternal(string url, System.Action<Texture2D> downloaded, bool memory = false)
		{
			WelrinorLog.Dbg("Downloading image file  at: " + url);
			float start = Time.time;

			while (isDownloading && Time.time - start < MAX_WAIT_SEC)
			{
				yield return null;
			}

			// check if the file is already downloaded
			if (TryReadFromCache(url, downloaded, memory))
				yield break;


			isDownloading = true;
			using (WWW imageDownloaded = new WWW(url))
			{
				yield return imageDownloaded;
				isDownloading = false;

				if (!string.IsNullOrEmpty(imageDownloaded.error) && WelrinorReachability.Instance.IsReachable)
				{
					WelrinorLog.Error(WelrinorStringLib.RemoveParams(url) + " Failed to download image: " + imageDownloaded.error);
				}

				if (imageDownloaded.isDone)
				{
					var downloadedTexture = imageDownloaded.texture;

					if (IsValidTex2D(downloadedTexture))
					{
						if (memory)
						{
							AddToMemory(url, downloadedTexture);
						}

						try
						{
							File.WriteAllBytes(GetPersistentFilePath(url), downloadedTexture.EncodeToPNG());
						}
						catch (Exception e)
						{
							WelrinorLog.Warn("Error when image caching: " + e.Message);
						}

						downloaded.Invoke(downloadedTexture);
					}
					else
					{
						downloaded.Invoke(null);
					}
				}
			}
		}




	}

}
