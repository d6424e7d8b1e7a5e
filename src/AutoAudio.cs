/*
 * Empty MonoBehaviour marked to run in edit mode; it defines no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoAudio : MonoBehaviour
{
}
