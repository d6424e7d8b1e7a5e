using UnityEngine;
using System.Collections.Generic;

namespace Welrinor
{

	/// <summary>
	/// An utility class that makes objects listen to escape key
	/// It only keeps track of latest object once user clicks back 
	/// After deciding on a behavior for back button. for example; pop screen. close popup on screen
	/// </summary>
	public class WelrinorEscape : WelrinorSingleton<WelrinorEscape>
	{

		private const int DEFAULT_CAPACITY = 10;

		// On mobile, as a fail safe, enable escape after max n seconds
		private const float MAX_DISABLE_TIME = 10f;
		private List<IEscape> escapeList = new List<IEscape>(DEFAULT_CAPACITY);
		private const float minEscapeGap = 0.6f;
		private volatile float blockTillTime = 0f;


		private bool isEnabled = true;

		public void Add(IEscape obj)
		{
			escapeList.Add(obj);
		}

		public void Remove(IEscape obj)
		{
			escapeList.Remove(obj);
		}

		public void Disable()
		{
			isEnabled = false;
			Invoke("Enable", MAX_DISABLE_TIME);
		}

		public void Enable()
		{
			CancelInvoke("Enable");
			isEnabled = true;
			RegisterEscape();
		}

		// Call latest registered escape action.
		private void Update()
		{
			if (isEnabled && escapeList.Count > 0 && IsEscape())
			{
				escapeList[escapeList.Count - 1].Escaped();
			}
		}
		private void OnEnable()
		{
			RegisterEscape();
		}
		private void OnApplicationPause(bool value)
		{
			base.OnApplicationPause(value);
			RegisterEscape();
		}
		public bool IsEscape()
		{
			if (Input.GetKeyDown(KeyCode.Escape) && Time.realtimeSinceStartup > blockTillTime)
			{
				RegisterEscape();
				return true;
			}
			else
				return false;
		}
		public void RegisterEscape()
		{
			blockTillTime = Time.realtimeSinceStartup + minEscapeGap;
		}
	}
}
