/*
 * Hides a UI element in the editor while not playing, by setting its CanvasGroup alpha to 0. It is
 * visible in play mode and in builds, and full alpha is restored when the component is disabled.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(CanvasGroup))]
public class HideInEditor : MonoBehaviour
{
	CanvasGroup cg;
	
	private void Awake ()
	{
		cg = GetComponent<CanvasGroup>();
	}
	
	private void OnEnable ()
	{
		cg.alpha = IsShow() ? 1 : 0;
	}
	
	private void OnDisable ()
	{
		cg.alpha = 1;
	}
	
	/// <summary>
	/// True in play mode or outside the editor, so only the editor's edit mode hides the element.
	/// </summary>
	private bool IsShow ()
	{
		return Application.isPlaying || !Application.isEditor;
	}
}
