/*
 * On each enable, sets the Image to the plain sprite when running as Amazon Underground and one is
 * assigned, otherwise to a randomly picked badge sprite.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class ScreenshotBanner : MonoBehaviour {

	public Sprite plain;
	public Sprite[] badges;
	UnityEngine.UI.Image img;

	void Awake(){
		img = GetComponent<UnityEngine.UI.Image>();
	}

	void OnEnable(){
		if(Welrinor.WelrinorLibSetting.IsAmazonUndergroundRuntime() && plain != null){
			img.sprite = plain;
		}else{
			img.sprite = badges.pickRandom();
		}
	}
}
