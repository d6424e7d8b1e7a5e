/*
 * Opens the help screen. On the first Show, it loads the content prefab from Resources and parents
 * it under this object, then passes the requested tab to it.
 */
using Welrinor;
using UnityEngine;

public class HelpScreenUI : WelrinorSingletonSafe<HelpScreenUI>
{
	public enum TabType
	{
		BALLS
	}
	public HelpScreenUIContent content;
	private string resourceName = "HelpScreenContent";
	
	public void Show (TabType tab)
	{
		Check();
		content.Show(tab);
	}
	
	/// <summary>
	/// Reloads the prefab whenever content is null. HelpScreenUIContent.Close destroys its own
	/// object, which makes the reference null again for the next Show.
	/// </summary>
	private void Check ()
	{
		if (content == null)
		{
			var prefab = Instantiate(Resources.Load(resourceName)) as GameObject;
			prefab.transform.SetParent(transform, false);
			prefab.name = resourceName;
			content = prefab.GetComponent<HelpScreenUIContent>();
		}
	}	
}
