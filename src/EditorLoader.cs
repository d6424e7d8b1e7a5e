/*
 * Imports libraries and declares an empty behaviour.
 */
using System.Collections;
using UnityEditor;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;
using Welrinor;


public class EditorLoader : MonoBehaviour
{
}
