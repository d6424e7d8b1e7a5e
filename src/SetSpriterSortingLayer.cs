/*
 * Also runs in edit mode: ticking updateNow makes the next Update assign sortingLayer to each
 * active child SpriteRenderer, then clears the flag so it runs once.
 */
using UnityEngine;
using Welrinor;

[ExecuteInEditMode]
public class SetSpriterSortingLayer : MonoBehaviour {
	public bool updateNow = false;
	public string sortingLayer = "Animals";
	void Set(){
		foreach(var c in GetComponentsInChildren<SpriteRenderer>()){
			Debug.Log("Sr enabled = " + c.enabled);
			c.sortingLayerName = sortingLayer;
			Debug.Log("Sr enabled = " + c.enabled);
		}
		updateNow = false;
	}
	void Update(){
		if (updateNow)
			Set();
	}
}
