/*
 * Blocks gameplay touch input while this component is enabled and gives it back on disable.
 */
using Welrinor;
using UnityEngine;


public class DisableGameTouch : MonoBehaviour {

	// Update is called once per frame
	void Update ()
	{
		// Setting the flag every frame overrides any other code that sets it true in the meantime.
		if (WelrinorSingletonScene<GameplayController>.HasInstance)
			WelrinorSingletonScene<GameplayController>.Instance.IsGameTouchActive = false;
	}

	void OnDisable()
	{
		if (WelrinorSingletonScene<GameplayController>.HasInstance)
			WelrinorSingletonScene<GameplayController>.Instance.IsGameTouchActive = true;
	}
}
