/*
 * Applies the logging level set in the inspector when the component starts.
 */
using UnityEngine;
using Welrinor;

public class WelrinorLoggingLevel : MonoBehaviour
{
	public WelrinorLog.LoggingLevel level;
	
	void Start ()
	{
		WelrinorLog.SetLoggingLevel(level);
	}
}
