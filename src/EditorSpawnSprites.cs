/*
 * In edit mode, turns UI Image tiles into world-space SpriteRenderer objects under parent. On
 * enable, it clears parent and, for each child of this object, copies the first grandchild's image
 * into a new sprite object at the same position. It then disables the source image, and CLEAN also
 * deletes the source images and this component.
 */
using UnityEngine;
using UnityEditor;
using UnityEngine.UI;

[ExecuteInEditMode]
public class EditorSpawnSprites : MonoBehaviour
{

	public Transform parent;
	public bool CLEAN = false;

	string GetName(string name)
	{
		string output = string.Empty;
		// Keeps only the digits and pads a single digit: Tile7 gives WorldSprite07, Map12 gives
		// WorldSprite12, and a name with no digits gives WorldSprite.
		foreach(var c in name.ToCharArray())
		{
			if(char.IsNumber(c))
				output += c.ToString();
		}
		if(output.Length == 1)
			output = "0"+output;
		return "WorldSprite"+output;
	}

	void Do()
	{
		Debug.Log ("--- MAP SPRITING -----");
		var allChilds = parent.transform.GetComponentsInChildren <Transform>();
		foreach(var child in allChilds)
		{
			// GetComponentsInChildren includes parent itself, which must survive the clear.
			if(child != parent)
			{DestroyImmediate (child.gameObject);}
		}

		for(int i=0; i< this.transform.childCount; i++)
		{
			// Each child must have a first child with its own first child carrying an Image, or
			// this throws.
			var pointer = this.transform.GetChild (i).GetChild(0).GetChild(0);
			
			var toSpawn = new GameObject ();
			toSpawn.name = GetName(pointer.name);
			toSpawn.AddComponent<SpriteRenderer> ().sprite = pointer.GetComponent<Image> ().sprite;
			toSpawn.transform.SetParent (parent);
			toSpawn.transform.position = pointer.position;
			toSpawn.GetComponent<SpriteRenderer> ().sortingOrder = -2;
			toSpawn.transform.localScale = Vector3.one * 1.23f;

			pointer.GetComponent<Image> ().enabled = false;
			if(CLEAN)
				DestroyImmediate(pointer.GetComponent<Image>());
		}

		// Disabling the component stops it from rebuilding on the next enable.
		this.enabled = false;
		if(CLEAN)
			DestroyImmediate (this);
	}

	void OnEnable()
	{
		if(!Application.isPlaying)
			Do();
	}
}
