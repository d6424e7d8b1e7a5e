/*
 * Shows bubble and bomb burst particles. Bubble bursts come from a pool that Start fills with 20
 * instances, parented under this object. A pooled instance is handed out again only once it is
 * inactive, and the pool grows by one when all of them are in use. Bomb bursts are made fresh on
 * every call and are not pooled. Colored bursts look up their start color and lifetime gradient by
 * the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using Welrinor;

public class BubblePfxSpawner : WelrinorSingletonScene<BubblePfxSpawner> {
	[SerializeField]
	private GameObject bubbleBurstParticle;

    [SerializeField]
	private GameObject bombBurstParticle;

	[SerializeField]
	private Color[] bubbleBurstColors;

	[SerializeField]
	private Gradient[] bubbleBurstGradient;

	List<GameObject> bubbleBurstParticleList = new List<GameObject>();

	void Start() {
        for (int i = 0; i < 20; i++) {
            var go = Instantiate(bubbleBurstParticle);
            go.transform.SetParent(this.transform, true);
            bubbleBurstParticleList.Add(go);
        }
	}

    public GameObject  SpawnBombParticleEffect(Vector3 spawnPosition) {
        var bombParticle = (GameObject)Instantiate(bombBurstParticle, spawnPosition, Quaternion.identity);
        bombParticle.transform.SetParent(this.transform, true);
        bombParticle.transform.position = spawnPosition;
        bombParticle.SetActive(true);
        return bombParticle;
    }

	public void SpawnColoredParticleEffect(int index, Vector3 spawnPosition) {
        var poped = GetBubbleBurstParticle(spawnPosition);

		var particle = poped.GetComponent<ParticleSystem>();
		// index must be valid for both bubbleBurstColors and bubbleBurstGradient.
		particle.startColor = bubbleBurstColors[index];
		var gradient = particle.colorOverLifetime;
		gradient.color = bubbleBurstGradient[index];

		particle.Play();
	}

	GameObject GetBubbleBurstParticle(Vector3 spawnPosition) {
		foreach (GameObject go in bubbleBurstParticleList) {
			if (!go.activeSelf) {
				go.transform.position = spawnPosition;
				go.SetActive(true);
				return go;
			}
		}
		// Every pooled instance is active, so a new one is made and kept in the pool for reuse.
		var p = (GameObject)Instantiate(bubbleBurstParticle, spawnPosition, Quaternion.identity);
		p.transform.SetParent(this.transform, true);
        p.transform.position = spawnPosition;
		bubbleBurstParticleList.Add(p);
		p.SetActive(true);
		return p;	
	}
}
