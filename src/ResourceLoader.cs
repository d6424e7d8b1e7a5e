/*
 * Caches assets loaded from Resources by name, with one dictionary per asset type. Each getter
 * checks its cache first, so a cached name is returned even when memory is false. On a miss,
 * memory false loads without storing and memory true stores the result. GetObj caches by default;
 * audio and sprites do not.
 */
using UnityEngine;
using Welrinor;
using System.Collections.Generic;

public class ResourceLoader : WelrinorSingleton<ResourceLoader> {

	Dictionary<string, AudioClip> loadedClips = new Dictionary<string, AudioClip>();
	Dictionary<string, Sprite> loadedSprites = new Dictionary<string, Sprite>();
	Dictionary<string, GameObject> loadedGameObjs = new Dictionary<string, GameObject>();

	public GameObject GetObj(string name,bool memory = true)
	{
		if (!loadedGameObjs.ContainsKey(name))
		{
			if (!memory) return Resources.Load<GameObject>(name);
			loadedGameObjs.Add(name,Resources.Load<GameObject>(name));
		}
		return loadedGameObjs[name];
	}
	public AudioClip GetAudio(string name,bool memory = false)
	{
		if (!loadedClips.ContainsKey(name))
		{
			if (!memory) return Resources.Load<AudioClip>(name);
			loadedClips.Add(name,Resources.Load<AudioClip>(name));
		}
		return loadedClips[name];
	}
	public Sprite GetSprite(string name,bool memory = false)
	{
		if (!loadedSprites.ContainsKey(name))
		{
			if (!memory) return Resources.Load<Sprite>(name);
			loadedSprites.Add(name,Resources.Load<Sprite>(name));
		}
		return loadedSprites[name];
	}
}
