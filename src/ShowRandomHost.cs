/*
 * Each enable turns off every host, activates one picked by WelrinorRandom, and optionally moves
 * this object to one of randomPositions; hosts default to the direct children when the list is
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Welrinor;

public class ShowRandomHost : MonoBehaviour
{
    public List<GameObject> hosts;
    public Vector3[] randomPositions;
    
    void Awake()
    {
        if(hosts == null || hosts.Count == 0)
        {
            foreach(Transform t in transform)
            {
                hosts.Add(t.gameObject);
            }
        }
    }

    void OnEnable()
    {
        // Reuses OnDisable to clear the previous pick so only the new one is active.
        OnDisable();
        WelrinorRandom.pickRandom(hosts).SetActive(true);
        if(randomPositions != null && randomPositions.Length > 0)
        {
            transform.localPosition = WelrinorRandom.pickRandom(randomPositions);
        }
    }

    void OnDisable()
    {
        if (this == null || hosts == null)
        {
            return;
        }
        
        foreach (var host in hosts)
        {
            if (host != null)
            {
                host.SetActive(false);
            }
        }
    }
}
