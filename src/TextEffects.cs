using UnityEngine;

/// <summary>
/// Empty component: ContinueUI holds a reference to it and calls nothing on it.
/// </summary>
public class TextEffects : MonoBehaviour
{

}
