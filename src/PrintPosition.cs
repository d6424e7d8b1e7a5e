/*
 * Logs the object's name, screen size (height first) and world position as an error when it
 * starts.
 */
using UnityEngine;

public class PrintPosition : MonoBehaviour {

    void Start(){
        Debug.LogError(gameObject.name + " :  Screen[" + Screen.height + "x" + Screen.width + "]: " + transform.position);
    }
}
