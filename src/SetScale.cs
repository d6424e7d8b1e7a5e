/*
 * Holds a public scale value, defaulting to 1, that this class itself never reads or applies.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetScale : MonoBehaviour {
	public float scale = 1f;
}
