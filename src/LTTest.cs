/*
 * On Start, calls Show(1) on every MoveMe component on this object or its children.
 */
using UnityEngine;
using DG.Tweening;

public class LTTest : MonoBehaviour
{
 
	void Start()
    {

        MoveMe[] list = GetComponentsInChildren<MoveMe>();
        foreach (MoveMe child in list)
        {
            child.Show(1);
        }
        

	}
	
}
