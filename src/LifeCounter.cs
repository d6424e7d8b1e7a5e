/*
 * Shows the player's life count on a text label, optionally as count over the life cap, and blanks
 * the label while infinite life is active. It listens to ItemManager.LifeChanged and, when lives
 * rise, has the spawner emit an effect sized by the gain.
 */
using UnityEngine;
using Welrinor;

[RequireComponent(typeof(WelrinorText))]
public class LifeCounter : MonoBehaviour {

	WelrinorText label;
	private int currentLife;

	public PrefabSpawner spawner;

	public bool showTotal;
	
	// Use this for initialization
	void Awake ()
	{
		label = GetComponent<WelrinorText>();

		// Removing the handler before adding it keeps a single subscription even if Awake runs
		// again.
		ItemManager.LifeChanged -= LifeChanged;
		ItemManager.LifeChanged += LifeChanged;
	}
	
	void OnEnable()
	{
		Set();
	}
	
	void OnDestroy()
	{
		ItemManager.LifeChanged -= LifeChanged;
	}

	void LifeChanged()
	{
		// currentLife holds the value last shown by Set, so the gain is measured against the
		// displayed count.
		if(currentLife != ItemManager.Lifes)
		{
			if(spawner != null && ItemManager.Lifes > currentLife){

				// The spawn amount is twice the gain, clamped to 3..10. Gaining 1 life gives 2,
				// which is raised to 3; gaining 4 gives 8; gaining 6 gives 12, which is capped at
				// 10.
				spawner.maxLife = Mathf.Clamp( (ItemManager.Lifes - currentLife) * 2 ,  3, 10);
				spawner.Spawn();
			}
			Set();
		}
	}

	void Set()
	{
		if(label != null && WelrinorSingleton<ItemManager>.HasInstance)
		{
			currentLife = WelrinorSingleton<ItemManager>.Instance.GetLife();
			if(showTotal)
			{
				label.Set(currentLife + "/" + ItemManager.CapOfLife);
			}
			else
			{
				label.Set(currentLife.ToString());
			}

			if(WelrinorSingleton<ItemManager>.Instance.HasInfiniteLife)
				label.Set(string.Empty);
		}
	}
}
