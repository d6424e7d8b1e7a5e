// Stand-in for TextMesh Pro (TMPro): text components that hold their text, font, material, margin
// and right-to-left flag (color comes from the UI Graphic); nothing is meshed or drawn here.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_FontAsset : ScriptableObject
	{
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		private string m_text = string.Empty;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}

		public TMP_FontAsset font { get; set; }

		public Material fontSharedMaterial { get; set; }

		public bool isRightToLeftText { get; set; }

		// Left, top, right, bottom space between the text and its rectangle.
		public Vector4 margin { get; set; }

		// Padding follows the material's outline and shadow; with no mesh here nothing is recomputed.
		public void UpdateMeshPadding()
		{
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
