/*
 * Mirrors this component's own enabled state onto two object lists: enabling it activates every
 * enableObjects entry and deactivates every disableObjects entry, and disabling it does the
 * reverse.
 */
using UnityEngine;

public class ManageGameObjectState : MonoBehaviour 
{
	[SerializeField]	
	private GameObject[] enableObjects;	
	[SerializeField]
	private GameObject[] disableObjects;

	void Start () 
	{

	}

	void Update () 
	{	
		
	}

	void OnEnable()
	{
		for (int i = 0; i < enableObjects.Length; i++) 
		{
			enableObjects[i].SetActive(true);
		}

		for (int i = 0; i < disableObjects.Length; i++) 
		{
			disableObjects[i].SetActive(false);
		}
	}

	void OnDisable()
	{
		for (int i = 0; i < enableObjects.Length; i++) 
		{
			enableObjects[i].SetActive(false);
		}

		for (int i = 0; i < disableObjects.Length; i++) 
		{
			disableObjects[i].SetActive(true);
		}
	}
}
