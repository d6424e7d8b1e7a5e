// Job A1, the start: the host's scene set-up places the Loader and the loading screen, the Loader initializes the
// managers, loads scenes 1 to 3, signs in, shows the home screen and destroys itself; Play on the home screen sounds
// the tap and starts the level loading; quitting saves.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Welrinor;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		// Places the first scene and runs frames until the Loader has finished, with no exception; returns the home screen.
		static HomeCanvas Start()
		{
			var exceptions = new List<string>();
			Application.logMessageReceived += (message, trace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
			Host.Scenes.Register();
			var loader = Object.FindObjectOfType<Loader>();
			Assert.True(EngineLoop.RunUntil(() => loader == null, 10));
			Assert.Empty(exceptions);
			return Object.FindObjectOfType<HomeCanvas>();
		}

		// Then a second run on the same device, online and signed in: it reads what the first run saved at quit.
		[Fact]
		public void A1_Start_ShowsHomeQuitSavesAndASecondRunOnlineReadsIt()
		{
			var home = Start();

			Assert.True(home != null && home.gameObject.activeInHierarchy);
			Assert.False(WelrinorSingletonSafe<WelrinorLoading>.Instance.content.activeSelf);
			Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
			Assert.True(WelrinorSingleton<Welrinor.Dalmelix.Dalmelix>.HasInstance && WelrinorSingleton<ItemManager>.HasInstance
				&& WelrinorSingleton<BillingManager>.HasInstance && WelrinorSingleton<AdvManager>.HasInstance && WelrinorSingleton<LoginManager>.HasInstance);
			Assert.True(LocalAnalytics.Instance.IsFirstSession());

			home.Play();
			Assert.Contains(BaseManager.Instance.GetComponentsInChildren<AudioSource>(), s => s.isPlaying);
			Assert.False(home.loginMenu.interactable);
			Assert.False(WelrinorSingletonSafe<WelrinorLoading>.Instance.IsSnowFlakeHidden());

			Restart();
			var prefs = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
			Assert.Contains("LocalAnalytics.LastSessionEnd", prefs);
			StartServer();
			System.Environment.SetEnvironmentVariable("STUB_USER", "1001:Tester");
			home = Start();

			Assert.True(home.gameObject.activeInHierarchy);
			Assert.False(LocalAnalytics.Instance.IsFirstSession());
			Assert.True(WelrinorSingleton<LoginManager>.Instance.IsConnected);
		}
	}
}
