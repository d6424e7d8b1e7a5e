/*
 * On its first click, the button instantiates the prefab loaded from resourcePath under parent;
 * every later click reactivates that same instance.
 */
using UnityEngine;
using Welrinor;

public class SpawnResourceUI : WelrinorButtonInteractable {
	public Transform	parent;
	public string		resourcePath;
	private GameObject spawnedObj;

	protected override void OnClick(){
        base.OnClick();
		if(spawnedObj == null){
			// The cached instance is reused; if it has been destroyed, Unity's null comparison is
			// true and the next click creates a new one.
			spawnedObj = Instantiate(Resources.Load(resourcePath)) as GameObject;
			spawnedObj.transform.SetParent(parent, false);
		}
		spawnedObj.SetActive(true);
	}

    void OnDestroy() {
        // Releases assets no longer referenced, such as the loaded prefab once nothing uses it.
        Resources.UnloadUnusedAssets();
    }
}
