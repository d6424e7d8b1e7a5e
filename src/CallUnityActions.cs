/*
 * On every enable, invokes each non-null UnityEvent in eventList, in array order.
 */
using UnityEngine;

public class CallUnityActions : MonoBehaviour {
    public UnityEngine.Events.UnityEvent[] eventList;

    void OnEnable() {
        if (this != null && eventList != null) {
            foreach (var c in eventList) {
                if (c != null) {
                    c.Invoke();
                }
            }
        }
    }
}
