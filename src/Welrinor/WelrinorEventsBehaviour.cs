using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// This behaviour ensures that Awake and the start are before the events get added and removed
	/// </summary>
	public class WelrinorEventsBehaviour : MonoBehaviour
	{
		private bool eventsAdded = false;

		#region Abstract Methods
		protected virtual void RemoveEvents()
		{

		}

		protected virtual void AddEvents()
		{

		}
		#endregion

		#region Object Events
		protected void Start()
		{
			AddEventsInternal();
		}

		protected void EnsureAdd()
		{
			AddEventsInternal();
		}

		protected void OnDestroy()
		{
			RemoveEventsInternal();
		}

		protected void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				RemoveEventsInternal();
			}
			else
			{
				AddEventsInternal();
			}
		}

		protected void OnApplicationQuit()
		{
			// Since we can't ensure that a scene would be cleanly destroyed we do it here
			RemoveEventsInternal();
		}
		#endregion

		private void AddEventsInternal()
		{

			if (!eventsAdded)
			{
				// Since Start is guarenteed to only be called once here we set the boolean to be true
				eventsAdded = true;
				AddEvents();
			}
		}

		private void RemoveEventsInternal()
		{

			if (eventsAdded)
			{
				// Since remove events can be called a couple of different times we verify if the events were
				// actually added before calling Remove
				eventsAdded = false;
				RemoveEvents();
			}
		}

	}
}
