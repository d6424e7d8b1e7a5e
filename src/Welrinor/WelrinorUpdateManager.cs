/*
 * Gives many objects a throttled update from one Update loop instead of each running its own. Each
 * registration takes a slot in a fixed array of 1000 WelrinorUpdateItem entries and gets back the
 * slot's index, which must be passed to DeRegister to free it. Every frame the manager calls
 * WelrinorUpdate on each active slot whose delay has passed. WelrinorUpdater wraps this: it
 * registers when enabled and frees its slot when disabled.
 */
using UnityEngine;

namespace Welrinor {
	public class WelrinorUpdateItem {
		public bool isActive;
		public IUpdate toUpdate;
		public float delay;
		public bool ignoreTimeScale;
		public float lastUpdateTime;
		public WelrinorUpdateItem() {
			isActive = false;
		}
		public void Initialize(IUpdate updater, float delay = 1f, bool ignoreTimeScale = true) {
			toUpdate = updater;
			this.delay = delay;
			this.ignoreTimeScale = ignoreTimeScale;
			isActive = true;
			// float.MinValue makes the first elapsed-time check pass, so a new item is updated on
			// the next Update.
			lastUpdateTime = float.MinValue;
		}
	}

	public class WelrinorUpdateManager : WelrinorSingleton<WelrinorUpdateManager> {
		//If we don't cap the limit, there might be memory overflow..so we limit it to 1000 objects. change if required 
		const int MAX_SIZE = 1000; 
		WelrinorUpdateItem[]	 arr = new WelrinorUpdateItem[MAX_SIZE]; 

		public void Initialize() {
			for (int i=0; i < MAX_SIZE; i++) {
				arr[i] = new WelrinorUpdateItem();
			}
		}
			
		public static int? Register(IUpdate updater, float delay = 1f, bool ignoreTimeScale = true) {
			// HasInstance never creates the manager, so it must already exist; otherwise this
			// returns null and the updater is never called.
			if (HasInstance) {
				return Instance.RegisterMe (updater, delay, ignoreTimeScale);
			}
			return null;
		}

		public static int? DeRegister(int? index) {
			if (HasInstance && index != null) {
				Instance.DeRegister (index.Value);
			}
			// Always returns null, so a caller can clear its stored index in the same assignment.
			return null;		
		}

		public int RegisterMe(IUpdate updater, float delay = 1f, bool ignoreTimeScale = true) {
			int index = GetEmptySeat ();
			arr[index].Initialize(updater, delay, ignoreTimeScale);
			return index;
		}
			
		void DeRegister(int index) {
			// The slot keeps its old reference but is skipped by Update and can be handed to the
			// next registration.
			arr[index].isActive = false;
		}


		void Update() {
			for (int i = 0; i < MAX_SIZE; i++) {
				// Elapsed time must exceed delay, so an item with delay 0.5 runs at most every
				// half second, on the first frame after that time.
				if (arr [i] != null && arr [i].isActive && (GetTime (arr[i].ignoreTimeScale) - arr[i].lastUpdateTime > arr[i].delay) ) {
					arr [i].toUpdate.WelrinorUpdate ();
					arr[i].lastUpdateTime = GetTime(arr[i].ignoreTimeScale);
				}
			}
		}

		private float GetTime(bool ignoreTimeScale) {
			return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		}

		/// <summary>
		/// Slot 0 is skipped; when every other slot is active, the error is logged and 0 is
		/// returned, so the new item takes over slot 0.
		/// </summary>
		private int GetEmptySeat() {
			for (int i = 1; i < MAX_SIZE; i++) { //Start at 1, 0 will be for the global stuff
				if (arr [i] == null) {
					arr [i] = new WelrinorUpdateItem ();
				}
				if (!arr [i].isActive) {
					return i;
				}
			}

			WelrinorLog.Error("Max limit exceeded for WelrinorUpdateManager : " + MAX_SIZE);
			return 0;
		}
	}

	public class WelrinorUpdater : MonoBehaviour, IUpdate {
		
		/// <summary>
		/// Slot index from the manager, or null when not registered.
		/// </summary>
		int? updaterId;

		//Select the config
		float updateDelay = .5f;
		bool updateIgnoreTimeScale = true;

		/// <summary>
		/// Takes effect at the next OnEnable, because the values are passed only when registering.
		/// </summary>
		public void SetUpdateConfig(float updateDelay, bool updateIgnoreTimeScale) {
			this.updateDelay = updateDelay;
			this.updateIgnoreTimeScale = updateIgnoreTimeScale;
		}

		protected void OnEnable() {
			updaterId = WelrinorUpdateManager.Register (this, updateDelay, updateIgnoreTimeScale);
		}
			
		protected void OnDisable() {
			updaterId = WelrinorUpdateManager.DeRegister (updaterId);
		}
			
		void IUpdate.WelrinorUpdate() {
			// this != null uses Unity's destroyed-object check, so a destroyed updater whose slot
			// is still active is skipped.
			if (this != null && gameObject.activeInHierarchy) {
				WelrinorUpdate ();
			}
		}

		protected virtual void WelrinorUpdate() {
			//Virtual
		}
	}

}
