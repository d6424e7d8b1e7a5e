/*
 * An empty behaviour that also runs in edit mode.
 */
using UnityEngine;
using UnityEditor;
using UnityEngine.UI;

[ExecuteInEditMode]
public class EditoErrorCheck : MonoBehaviour
{
	
}
