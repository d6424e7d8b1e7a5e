/*
 * Keeps a coin balance in an anti-cheat obscured int, loaded from PlayerPrefs under the key a
 * subclass passes to Initialize and written back by Save after each change. Every load and save
 * raises NumCoinsChanged so listeners can refresh. While hasInfiniteCoins is set, Add and Set do
 * nothing and Subtract succeeds without spending.
 */
using UnityEngine;

public class BaseCoinManager : MonoBehaviour
{
	public const int INFINITE = 100000;
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt numCoins;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool hasInfiniteCoins = false;
	int DEFAULT_STARTING_COINS = 10;
	public string LOCAL_NUM_COINS_KEY = string.Empty;
	public System.Action NumCoinsChanged = delegate { };

	protected void Initialize(int defaultCoins, string ppKey)
	{
		DEFAULT_STARTING_COINS = defaultCoins;
		LOCAL_NUM_COINS_KEY = ppKey;
		MyInitialize();
	}

	void MyInitialize()
	{
		numCoins = PlayerPrefs.GetInt(LOCAL_NUM_COINS_KEY, DEFAULT_STARTING_COINS);
		NumCoinsChanged();
	}

	// Use this for initialization
	void Awake()
	{
		MyInitialize();
	}

	/// <summary>
	/// Puts the balance at INFINITE without saving it to PlayerPrefs, so the stored count stays
	/// unchanged.
	/// </summary>
	public void CheckCoins()
	{
		if (hasInfiniteCoins)
		{
			numCoins = INFINITE;
			NumCoinsChanged();
		}
	}

	public void Add(int value)
	{
		if (hasInfiniteCoins)
		{
			WelrinorLog.Dbg("Infinite coins: Not adding any coins");
		}
		else
		{
			if (value > 0)
			{
				numCoins += value;
				Save();
			}
		}
	}

	public void Set(int value)
	{
		if (hasInfiniteCoins)
		{
			WelrinorLog.Dbg("Infinite coins: Not etting any coins");
		}
		else
		{
			if (value > 0)
			{
				numCoins = value;
				Save();
			}
		}
	}

	/// <summary>
	/// Example: with 5 coins, Subtract(7) returns false and the balance stays 5.
	/// </summary>
	public bool Subtract(int value)
	{
		if (hasInfiniteCoins)
		{
			return true;
		}

		if (numCoins >= value)
		{
			numCoins -= value;
			Save();
			return true;
		}
		return false;
	}

	public int GetCoins()
	{
		return numCoins;
	}

	protected virtual void Save()
	{
		PlayerPrefs.SetInt(LOCAL_NUM_COINS_KEY, numCoins);
		NumCoinsChanged();
	}
}
