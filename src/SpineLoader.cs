/*
 * Loads the Spine skeleton data of a theme from Resources ("Spine/<kind>/<theme>") once and keeps
 * it for later calls.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Welrinor;

/// <summary>
/// Loads Spine skeleton data from Resources by a path made of a folder for each kind and the enum
/// value's name, and caches it by path. The overloads only pick the folder, and Load does the
/// lookup.
/// </summary>
public class SpineLoader : WelrinorSingletonSafe<SpineLoader>
{
    private readonly Dictionary<string, SkeletonDataAsset> loaded = new Dictionary<string, SkeletonDataAsset>();

    public SkeletonDataAsset GetSkeletonData(CharacterTheme theme)
    {
        return Load("Spine/Players/" + theme);
    }

    public SkeletonDataAsset GetSkeletonData(EnemyTheme theme)
    {
        return Load("Spine/Enemies/" + theme);
    }

    public SkeletonDataAsset GetSkeletonData(Animals animal)
    {
        return Load("Spine/Animals/" + animal);
    }

    public SkeletonDataAsset GetSkeletonData(RescueBirdTheme theme)
    {
        return Load("Spine/Birds/" + theme);
    }

    private SkeletonDataAsset Load(string path)
    {
        SkeletonDataAsset data;
        if (!loaded.TryGetValue(path, out data))
        {
            data = Resources.Load<SkeletonDataAsset>(path);
            // A failed load stores null as well, so a missing asset is not searched for again and
            // later calls for it return null.
            loaded[path] = data;
        }
        return data;
    }
}
