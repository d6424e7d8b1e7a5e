/*
 * A behaviour with no members.
 */
using UnityEngine;

public class EditoVerifyBirdCounting : MonoBehaviour
{
}
