/*
 * Maps a level number to its world and loads that world's scene additively on first request. It
 * then finds the MapWorld inside the scene and caches it in worlds for later calls. GetLevelAsync
 * answers at once from the cache, otherwise a coroutine loads the world and then runs the
 * callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Collections;
using Welrinor;

public class MapWorldManager : WelrinorSingletonScene<MapWorldManager>
{
    // 맵 월드 사이즈
    public const float WORLD_Y_SIZE = 15.36004f;

    // 로드된 맵 월드 목록
    public Dictionary<int, MapWorld> worlds = new Dictionary<int, MapWorld>();
    /// <summary>
    /// Ids whose scene is currently loading; LoadWorldCor polls this list so a second request for
    /// the same world waits for the first instead of loading it twice.
    /// </summary>
    private List<int> loadingWorlds = new List<int>();

    #region Coroutine

    private void Start()
    {
        // The map opens on the furthest level; a level just unlocked at a world's start also brings
        // the world below, whose gate opens (see MapWorld.IsWorth). WelrinorLoading waits for both.
        int level = UnlockManager.Instance.MaxLevelUnlocked, below = LevelSelectController.NewUnlockedLevel - 1;
        LevelSelectController.HasAnyExtraWorldToLoad = below > 0 && GetWorldIdFromLevel(below) != GetWorldIdFromLevel(level);
        if (LevelSelectController.HasAnyExtraWorldToLoad) GetLevelAsync(below);
        GetLevelAsync(level);
    }

    private void OnDisable()
    {
        // Loads run as coroutines on this object, so disabling it halts them and their pending
        // callbacks never fire.
        StopAllCoroutines();
        loadingWorlds.Clear();
    }

    #endregion

    public bool IsLevelLoaded(int level)
    {
        int worldId = GetWorldIdFromLevel(level);
        return IsWorldLoaded(worldId);
    }
    
    public void GetLevelAsync(int level, Action<SelectLevel> onLoaded = null)
    {
        int worldId = GetWorldIdFromLevel(level);
        if(IsWorldLoaded(worldId))
        {
            // 월드가 로드되어 있으면 콜백 호출
            if(onLoaded != null) onLoaded(GetWorldFromId(worldId).GetLevel(level));
        }
        else
        {
            // 월드가 로드되어 있지 않으면 비동기 로드후 콜백 호출
            GetWorldAsync(worldId, (MapWorld world) =>
            {
                if(onLoaded != null) onLoaded(world.GetLevel(level));
            });
        }
    }
    
    #region 맵 월드 로드

    private void GetWorldAsync(int world, Action<MapWorld> onWorldLoaded = null)
    {
        StartCoroutine(LoadWorldCor(world, onWorldLoaded));
    }

    private IEnumerator LoadWorldCor(int worldId, Action<MapWorld> onWorldLoaded)
    {
        while(loadingWorlds.Contains(worldId))
        {
            yield return null;
        }
        
        // Checked after the wait, so a request that waited on another load reuses that result
        // instead of loading again.
        if(!IsWorldLoaded(worldId))
        {
            loadingWorlds.Add(worldId);

            string sceneName = GetSceneNameFromWorld(worldId);
            var worldLoader = global::Welrinor.WelrinorSceneManager.LoadSceneAsyncAdditive(sceneName);
            yield return new WaitUntil(() => worldLoader.isDone);

            MapWorld newlySpawnedMapWorld = null;
            foreach (var rootObject in SceneManager.GetSceneByName(sceneName).GetRootGameObjects())
            {
                // Searches inactive children too and keeps the first MapWorld found under any root
                // object.
                if ((newlySpawnedMapWorld = rootObject.GetComponentInChildren<MapWorld>(true)) != null)
                {
                    break;
                }
            }
            if (newlySpawnedMapWorld == null)
            {
                Debug.LogError("Cannot find map world in newly spawned scene");
                yield break;
            }
            
            newlySpawnedMapWorld.SetWorldId(worldId, transform);
            worlds.Add(worldId, newlySpawnedMapWorld);

            loadingWorlds.Remove(worldId);
            SceneManager.UnloadScene(sceneName);
        }
        if(onWorldLoaded != null) onWorldLoaded(GetWorldFromId(worldId));
    }
    
    #endregion
    
    #region 월드 정보 가져오기

    private MapWorld GetWorldFromId(int worldId)
    {
        if (IsWorldLoaded(worldId))
        {
            return worlds[worldId];
        }
        Debug.LogError("Returning null world:" + worldId);
        return null;
    }

    private bool IsWorldLoaded(int worldId)
    {
        return worlds.ContainsKey(worldId);
    }

    private string GetSceneNameFromWorld(int world)
    {
        // Scenes repeat every twelve worlds: world 13 gives ((13-1)%12)+1 = 1, so the name is
        // MapWorld001, zero-padded to three digits.
        world = ((world - 1) % 12) + 1;
        return $"MapWorld{world:D3}";
    }

    private int GetWorldIdFromLevel(int level)
    {
        // Twenty levels per world, counting levels from 1: levels 1–20 give world 1, and level 21
        // gives (20/20)+1 = 2.
        return (((level - 1) / 20) + 1);
    }

    #endregion
};
