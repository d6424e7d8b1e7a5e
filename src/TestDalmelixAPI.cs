/*
 * An empty MonoBehaviour with no fields or methods; only the SDK namespace imports are declared.
 */
using UnityEngine;
using Welrinor;
using Welrinor.Dalmelix;
using Welrinor.Dalmelix.API;
using Newtonsoft.Json;

public class TestDalmelixAPI : MonoBehaviour {

}
