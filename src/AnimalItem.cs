using UnityEngine;
using Welrinor;

/// <summary>
/// One flying bird or background creature of the Animals theme, with its Spine animation on the
/// same object. FlyingBird and CharactersUI pick the item whose me matches the animal they show.
/// </summary>
public class AnimalItem : MonoBehaviour
{
    public Animals me;
}
