using UnityEngine;
using Welrinor;

[ExecuteInEditMode]
public class ResolutionPositioner : MonoBehaviour {

	[SerializeField]
	Vector2 iphonePos;
	[SerializeField]
	Vector2 ipadPos;

	RectTransform element;

	void Awake(){
		if (element == null) {
			element = GetComponent<RectTransform>();
		}
	}

	void OnEnable(){
		Check();
	}
		
	void Check(){

		#if UNITY_EDITOR
		element.anchoredPosition = Vector2.Lerp(ipadPos,iphonePos,WelrinorUILib.GetMyLerpResolution());
		#else
		element.anchoredPosition = Vector2.Lerp(ipadPos,iphonePos,WelrinorUILib.GetMyLerpResolution(false));
		#endif
		return;
	}
}
