/*
 * Makes the coin manager a single persistent instance. Instance returns the scene's CoinManager,
 * or creates one on a new GameObject kept across scene loads, and Awake destroys any second copy.
 * Once the registered instance is destroyed or the application quits, applicationIsQuitting stays
 * true and Instance returns null. Initialize loads the balance under a fixed key, with 10 coins as
 * the default.
 */
using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CoinManager : BaseCoinManager
{
	private static object _lock = new object();
	private static CoinManager _instance;
	private static bool applicationIsQuitting = false;

	/// <summary>
	/// Whether there is already an instance.
	/// </summary>
	public static bool HasInstance
	{
		get
		{
			if (applicationIsQuitting)
			{
				return false;
			}
			// Reading Instance here can itself create the manager when none exists.
			return Instance != null;
		}
	}

	/// <summary>
	/// Instance. Will automatically create GameObject and attach
	/// CoinManager when none available.
	/// </summary>
	public static CoinManager Instance
	{
		get
		{
			if (applicationIsQuitting)
			{
				WelrinorLog.Error(typeof(CoinManager) + " [Welrinor.Singleton] is already destroyed. Returning null."
					+ " Please check HasInstance first before accessing instance in destructor.");
				return null;
			}
			lock(_lock)
			{
				if (_instance == null)
				{
					_instance = (CoinManager)(FindObjectOfType(typeof(CoinManager)));
				
					if (_instance == null && !applicationIsQuitting)
					{
						var manager = new GameObject();
						_instance = manager.AddComponent<CoinManager>();
						manager.name = typeof(CoinManager).ToString() + " [Welrinor.SingleTon]";
						DontDestroyOnLoad(manager);
					}
				}
			}
			return _instance;
		}
	}

	protected void Awake()
	{
		if (_instance && _instance != this)
		{
			WelrinorLog.Info(name + " : Destroying double instance.");
			Destroy(this.gameObject);
			return;
		}
		else
		{
			_instance = this;
		}
		DontDestroyOnLoad(gameObject);
		Initialize();
	}

	public void OnDestroy()
	{
		// Only the registered instance marks quitting, so destroying a duplicate in Awake leaves
		// the singleton usable.
		if (!applicationIsQuitting && _instance == this)
		{
			AppIsQuiting();
			applicationIsQuitting = true;
		}
	}

	public void OnApplicationQuit()
	{
		if (!applicationIsQuitting)
		{
			AppIsQuiting();
			applicationIsQuitting = true;
		}
	}

	protected virtual void AppIsQuiting()
	{
	}

	public void Initialize()
	{
		Initialize(10, "SampleCoinManagerKey");
	}
}
