/*
 * After WelrinorCrypter.Initialize, logs the encryption of toEncode when it is set, then the
 * decryption of the three inspector strings.
 */
using UnityEngine;
using Welrinor;

public class WelrinorCrypterTest : MonoBehaviour {
	public string toDecode1;
	public string toDecode2;
	public string toDecode3;
	public string toEncode;

	// Use this for initialization
	void Start () {
		WelrinorCrypter.Initialize();

		if(!string.IsNullOrEmpty(toEncode))
			Debug.Log (WelrinorCrypter.Encrypt(toEncode));
		
		Debug.Log (WelrinorCrypter.Decrypt(toDecode1));
		Debug.Log (WelrinorCrypter.Decrypt(toDecode2));
		Debug.Log (WelrinorCrypter.Decrypt(toDecode3));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
