/*
 * Points the base image blinker at this dragon theme's idle image folder.
 */
using UnityEngine;

public class DragonImageBlinker : ResourceImageBlinker
{
	public EnemyTheme me;

	void OnEnable ()
	{
		// Must be set before base.OnEnable, which uses folderPath.
		folderPath = GetPath ();
		base.OnEnable ();
	}

	string GetPath()
	{
		return string.Format ("Dragons/{0}/Images/Idle/", me.ToString ());
	}
}
