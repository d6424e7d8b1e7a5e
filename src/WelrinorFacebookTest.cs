using UnityEngine;
using Welrinor ;

/// <summary>
/// Test scene component that turns on debug logging and initializes the Facebook manager.
/// </summary>
public class WelrinorFacebookTest : MonoBehaviour
{

	void Start ()
	{
		WelrinorLog.SetLoggingLevel(WelrinorLog.LoggingLevel.DEBUG);
		WelrinorSingleton<FacebookManager>.Instance.Initialize () ;
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
