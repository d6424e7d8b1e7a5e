/*
 * An empty behaviour that uses the editor namespace.
 */
using UnityEngine;
using UnityEditor;

public class EditoValidateLevelDuplicates : MonoBehaviour
{
}
