/*
 * Logs the share-text rows once at Start. For each of 21 indices it joins all fifteen share rows,
 * each formatted with a fixed name, and prints the block between separator lines.
 */
using UnityEngine;

public class SocialTextValidator : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		ValidateStrings ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void ValidateStrings()
	{
		Google2u.Localization.rowIds[] ids = new Google2u.Localization.rowIds[]{Google2u.Localization.rowIds.ID_SHARE_TEXT_1
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_2
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_3
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_4
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_5
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_6
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_7
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_8
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_9
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_10
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_11
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_12
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_13
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_14
			,Google2u.Localization.rowIds.ID_SHARE_TEXT_15};

		for(int i = 0; i < 21; i++)
		{
			string text = string.Empty;
			for(int j = 0; j < ids.Length; j++) 
			{
				// string.Format fills {0} with the fixed name and throws FormatException if a row
				// holds a higher placeholder or stray braces. Each row is read at index i.
				text += string.Format(Google2u.Localization.Instance.GetRow(ids[j]).GetStringDataByIndex(i), "Beach Pop") + "\n";
			}

			Debug.Log("________________________________________________");
			Debug.Log(text);
			Debug.Log("________________________________________________");
		}
	}
}
