/*
 * Places a fixed set of three markers twice. In Start, it creates instances of objPrefab parented
 * to this object. On the first LateUpdate, it moves particles of theParticleSystem to the same
 * scaled positions. Each position is the marker's x, y and z multiplied by fDistanceModifier, so
 * (2,2,2) with a modifier of 1.5 becomes (3,3,3). The isPositioned flag makes the particle
 * placement run only once.
 */
using UnityEngine;
using System.Collections.Generic;

public class testParticlePlacer : MonoBehaviour
{
    public bool showDebugMessages = false;
    public ParticleSystem theParticleSystem;
    public Transform objPrefab;
    private ParticleSystem.Particle[] arrParticles;

    private List<myObj> listObjects;

	void Start () 
	{
        GenerateObjects();
	}

    public bool isPositioned = false;
    public float fDistanceModifier = 1f;

	void Update () 
	{

	}

	void LateUpdate () 
	{
        // Particle placement runs on the first LateUpdate after Start. Setting isPositioned back
        // to false repeats it on the next frame.
        if(isPositioned == false)
        {
            isPositioned = true; 
            
            // Setup particles 
            arrParticles = new ParticleSystem.Particle[listObjects.Count];
            // GetParticles copies the system's live particles into the array. Each particle is
            // then fixed in place with zero velocity, size 10 and a remaining lifetime of 900 s.
            theParticleSystem.GetParticles (arrParticles); 
            for (int i = 0; i < arrParticles.Length; i++) 
            {
                ParticleSystem.Particle p = arrParticles[i];
                p.position = new Vector3(listObjects[i].x * fDistanceModifier, listObjects[i].y * fDistanceModifier, listObjects[i].z * fDistanceModifier);
                p.velocity = Vector3.zero;
                p.startSize = 10f;
                p.remainingLifetime = 900f;
                p.startColor = new Color32(255, 255, 0, 255); // also dont need colour but have it here anyway 
                arrParticles[i] = p; 
            } 
            theParticleSystem.SetParticles (arrParticles, arrParticles.Length);
        }
	}

    private void GenerateObjects()
    {
        listObjects = new List<myObj>(){
            new myObj(1f, 1f, 1f, "Marker"), 
            new myObj(2f, 2f, 2f, "Marker 2"), 
            new myObj(2f, 2f, 2f, "Marker 2")
        };

        int nCount = 0;

        theParticleSystem.Clear();
        // Limiting maxParticles to the marker count keeps the system from holding more particles
        // than there are markers.
        theParticleSystem.maxParticles = listObjects.Count;
        foreach (myObj obj in listObjects)
        {
            float x = obj.x * fDistanceModifier;
            float y = obj.y * fDistanceModifier;
            float z = obj.z * fDistanceModifier;

            Vector3 vSpawnPosition = new Vector3(x, y, z);
            if (showDebugMessages)
            {
                Debug.Log("Position of obj: " + vSpawnPosition.ToString());
            }

            var temp = (Transform)Instantiate(objPrefab, vSpawnPosition, Quaternion.identity);
            temp.name = obj.name;
            temp.SetParent(this.gameObject.transform);
            nCount += 1;
        }

        if (showDebugMessages)
        {
            Debug.Log("Generate GenerateObjects has finished.");
        }
    }
}

/// <summary>
/// A plain holder for a marker's unscaled position and for the name given to its spawned instance.
/// </summary>
class myObj
{
    public float x;
    public float y;
    public float z;
    public string name; 

    public myObj(float x, float y, float z, string name)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.name = name;
    }
}
