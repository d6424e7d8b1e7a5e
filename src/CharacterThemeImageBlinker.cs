/*
 * Points the inherited blinker at the theme's "GameCharacters/<theme>/Images/Normal/" folder
 * before the base enable logic runs.
 */
using UnityEngine;

public class CharacterThemeImageBlinker : ResourceImageBlinker
{
    public CharacterTheme me;

    void OnEnable()
    {
        folderPath = GetPath();
        base.OnEnable();
    }

    #region Private Methods

	string GetPath()
	{
        return "GameCharacters/" + me.ToString() + "/Images/Normal/";
	}

	#endregion
}
