/*
 * Marker component with no members or behaviour of its own.
 */
using UnityEngine;

namespace Welrinor
{
    public class AndroidOnly : MonoBehaviour
    {
    }
}
