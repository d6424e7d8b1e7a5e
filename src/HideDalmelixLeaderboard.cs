/*
 * Closes the popup canvas's leaderboard plane whenever this object is enabled, if a PopupCanvas
 * exists.
 */
using UnityEngine;

public class HideDalmelixLeaderboard : MonoBehaviour
{
	void OnEnable ()
	{
		if (PopupCanvas.HasInstance)
		{
			PopupCanvas.Instance.dalmelixLeaderboardPlane.Close();
		}
	}
}
