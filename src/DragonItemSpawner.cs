/*
 * Creates this theme's enemy prefab under itself on demand and reuses it until freed.
 */
using UnityEngine;

public class DragonItemSpawner : MonoBehaviour {

	public EnemyTheme me;
	public DragonItem item;
	public Transform[] dragonPath;

	public DragonItem Spawn()
	{
		if (item == null)
		{
			// Loaded from Resources at Enemies/ plus the theme name, for example Enemies/Boss.
			var readyPrefab = (GameObject)Instantiate(Resources.Load(GetPath()));

			// Passing false keeps the prefab's local transform relative to this spawner.
			readyPrefab.transform.SetParent(this.transform, false);
			item = readyPrefab.GetComponent<DragonItem>();
		}
		return item;
	}

	public void Free()
	{
		if (item != null)
		{
			Destroy(item.gameObject);
		}
	}

	string GetPath()
	{
		return "Enemies/" + me.ToString ();
	}
}
