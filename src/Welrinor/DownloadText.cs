/*
 * Fetches text from a URL in a coroutine and passes the body to a callback. Download rejects empty
 * URLs and can pass the URL through RandomizeDaily. On failure no callback runs; an error is
 * logged only when reachability reports the network as up.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// Manages downloading of text from a url server and passes it to a callback.
	/// </summary>
	public class DownloadText : WelrinorSingleton<DownloadText>
	{
		public void Download(string url, Action<string> onSuccessCb, bool dailyRefresh = true)
		{
			if (string.IsNullOrEmpty(url))
			{
				WelrinorLog.Error("DownloadText. Download: url is empty");
				return;
			}

			if (dailyRefresh)
			{
				// The altered URL is the one requested and logged.
				url = WelrinorStringLib.RandomizeDaily(url);
			}

			StartCoroutine(DownloadTextInternal(url, onSuccessCb));
		}

		private IEnumerator DownloadTextInternal(string url, System.Action<String> callback)
		{
			WelrinorLog.Dbg("Downloading text file  at: " + url);
			using (WWW textDownloaded = new WWW(url))
			{
				yield return textDownloaded;

				if (!string.IsNullOrEmpty(textDownloaded.error))
				{
					if (WelrinorReachability.Instance.IsReachable)
						WelrinorLog.Error(WelrinorStringLib.RemoveParams(url) + " Failed to download text: " + textDownloaded.error);
				}
				else if (textDownloaded.isDone)
				{
					var text = textDownloaded.text;

					callback.Invoke(text);
				}
			}
		}


	}    
}
