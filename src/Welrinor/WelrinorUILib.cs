/*
 * Layout helpers for UI: colors from 0-255 components, and a 0-to-1 factor showing where the
 * screen's height-to-width ratio falls between a 4:3 tablet shape and a 16:9 phone shape. It also
 * creates sprites and converts a RectTransform to a world or screen rectangle. The ratio factor is
 * cached in myLerp after the first call while playing, so LerpResolution reuses it until
 * forceRefresh is passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor {
	public static class WelrinorUILib {

		// STATIC COLOR
		const int MAX = 255;
		public const float IPAD_RES = 4 / 3f; // See: http://www.apple.com/iphone/compare/
		const float IPHONE_RES = 16 / 9f; // See: http://www.apple.com/iphone/compare/
		static float? myLerp;
		/**
     * Returns color between 1 to 255
     */
		public static Color newColor(int r, int g, int b) {
			// Example: 255 maps to 1, and 128 maps to about 0.5.
			return new Color (r / (float)MAX, g / (float)MAX, b / (float)MAX);
		}

		/// <summary>
		/// Returns ipadVal on screens shaped 4:3 or squarer, iphoneVal on 16:9 or taller ones, and
		/// a blend of the two in between.
		/// </summary>
		public static float LerpResolution(float ipadVal, float iphoneVal) {
			return Mathf.Lerp (ipadVal, iphoneVal, GetMyLerpResolution ());
		}

		public static float GetMyLerpResolution(bool forceRefresh = false) {
			if (!myLerp.HasValue || forceRefresh || !Application.isPlaying) {
				//http://docs.unity3d.com/Manual/ScriptingRestrictions.html
				//Application.isPlaying is only available in player and editor, but when building to WebGL,
				// force this to recalculate lerp on every build
				float lerp = Mathf.Clamp ((float)Screen.height / Screen.width, IPAD_RES, IPHONE_RES);
				myLerp = (lerp - IPAD_RES) / (IPHONE_RES - IPAD_RES);
			}
			return myLerp.Value;
		}
			
		public static Sprite SpriteFromTexture2d(Texture2D image) {
			// The pivot is the center, and 100 pixels map to one world unit.
			return Sprite.Create (image, new Rect(0f, 0f, image.width, image.height), new Vector2(.5f, .5f), 100);
		}
		public static Sprite SpriteFromTexture2d(Texture2D image, Rect rect) {
			return Sprite.Create (image, rect, new Vector2(.5f, .5f), 100);
		}
			
		//inverts y by changing the 0, 0 location to be the bottom left of the screen
		public static Rect GetWorldRect (RectTransform rt, bool invertY=false)
		{
			// Convert the rectangle to world corners and grab the top left
			Vector3[] corners = new Vector3[4];
			// GetWorldCorners fills the corners in the order bottom-left, top-left, top-right,
			// bottom-right, so width comes from indices 3 and 0 and height from 1 and 0.
			rt.GetWorldCorners (corners);

			float width = corners [3].x - corners [0].x;
			float height = corners [1].y - corners [0].y;
			// A mirrored or rotated rect can give negative extents; the error is logged and the
			// absolute values are used.
			if (width < 0 || height < 0) {
				WelrinorLog.Error (string.Format ("Width {0} , height {1} is invalid in WelrinorUILib.getScreenRect", width, height));
				width = Mathf.Abs (width);
				height = Mathf.Abs (height);
			}
			float x = corners [0].x;
			// y is the top edge; with invertY it becomes Screen.height minus that edge.
			float y = corners [1].y;
			if (invertY) {
				y = Screen.height - y; //y is inverted in unity
			}
			return new Rect (x, y, width, height);
		}			

		public static Rect GetScreenRect(RectTransform rt, bool invertY = true, Camera camera = null) {
			// Defaults to Camera.main. Each world corner is projected to pixel coordinates before
			// the same width, height and top-edge steps as GetWorldRect; invertY is on by default
			// here.
			if (camera == null) {
				camera = Camera.main;
			}
			// Convert the rectangle to world corners and grab the top left
			Vector3[] corners = new Vector3[4];
			rt.GetWorldCorners(corners);

			for (int i = 0; i < corners.Length; i++)
			{
				corners[i] = camera.WorldToScreenPoint(corners[i]);
			}
			float width = corners[3].x - corners[0].x;
			float height = corners[1].y - corners[0].y;
			if (width < 0 || height < 0) {
				WelrinorLog.Error (string.Format ("Width {0} , height {1} is invalid in WelrinorUILib.getScreenRect", width, height));
				width = Mathf.Abs (width);
				height = Mathf.Abs (height);
			}
			float x = corners[0].x;
			float y = corners[1].y; 
			if (invertY) {
				y = Screen.height - y; //y is inverted in unity
			}
			return new Rect (x, y, width, height);
		}


		//////////////////////////////////////////////////////////////////////
		//////// LOOK AT STUFF
		//////////////////////////////////////////////////////////////////////    
		public static Quaternion Get2DLookAt(Transform transform, Vector3 lookAt) {
			Quaternion newQt = Quaternion.LookRotation (lookAt - transform.position, transform.TransformDirection (Vector3.up));
			// Keeps only the z and w components, so the result turns only about the Z axis.
			return new Quaternion (0, 0, newQt.z, newQt.w);

		}

		///////////////////////////////////////////////////////////////////////
		//// OVERRIDE VS SPRITE
		///////////////////////////////////////////////////////////////////////
		public static Sprite GetImageSprite(Image img) {
			// When overrideSprite is set, it is what the Image actually draws.
			return img.overrideSprite != null ? img.overrideSprite : img.sprite;
		}

	}
}
