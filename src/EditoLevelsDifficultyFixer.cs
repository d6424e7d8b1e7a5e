/*
 * An empty component that runs in edit mode and declares no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditoLevelsDifficultyFixer : MonoBehaviour
{
}
