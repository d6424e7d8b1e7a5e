/*
 * On enable, sets this RectTransform's bottom offset from the gold SKU that BuyDialog reports.
 * Small and medium share 262, and any unlisted SKU falls back to -110, as extra large does.
 */
using UnityEngine;
using Welrinor;

public class SetItemPosition : MonoBehaviour {
	void OnEnable(){
		var rect = GetComponent<RectTransform>();
		rect.offsetMin = new Vector2(rect.offsetMin.x,GetY());
	}
	float GetY(){
		switch(Welrinor.WelrinorSingleton<BuyDialog>.Instance.GetProbableGoldSku()){
			case "GemSmall":
			case "GemMedium":
				return 262f;
			case "GemLarge":
				return 75;
			case "GemExtraLarge":
				return -110f;
			case "GemExtraExtraLarge":
				return -340f;
		}	
		return -110f;
	}
}
