/*
 * Creates one character per spawner on demand. Spawn loads the prefab at "Players/<theme>" on the
 * first call, parents it here, finds or adds a CharacterItem and tags it with the theme; later
 * calls return the cached item.
 */
using UnityEngine;

public class CharacterItemSpawner : MonoBehaviour
{
	public CharacterTheme me;
	public CharacterItem item;

	public CharacterItem Spawn()
	{
		if (item != null) return (item);

		var go = Object.Instantiate (Welrinor.WelrinorSingleton<ResourceLoader>.Instance.GetObj (GetPath())) as GameObject;
        go.transform.SetParent(transform, false);
		item = go.GetComponentInChildren<CharacterItem> (true);
		if (item == null) {
			item = go.AddComponent<CharacterItem> ();
		}
		item.me = me;
		return (item);
	}

	public void Free()
	{
		if (item != null)
			Destroy (item.gameObject);
	}

	string GetPath()
	{
		return "Players/" + me.ToString ();
	}
}
