/*
 * The aiming arrow of the cannon. The Arrow boost lengthens it once per level; useBombRadius shows
 * the bomb's blast cells while a bomb bubble is aimed.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    public bool useBombRadius;

    [SerializeField]
    private float length = 1f;
    [SerializeField]
    private float increasedLength = 2f;

    public bool CanIncreaseLength()
    {
        return length < increasedLength;
    }

    public void IncreaseArrowLength()
    {
        length = increasedLength;
    }
}
