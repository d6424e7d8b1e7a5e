/*
 * Holds a version number and per-level configuration data keyed by level number, starting at
 * version 0 with an empty map.
 */
using UnityEngine;
using System.Collections.Generic;
using Welrinor;
using System;
using Newtonsoft.Json;

public class LevelConfigFileData
{
    public int Version;
    public Dictionary<int, GlobalData.LevelConfigData> Data;

    public LevelConfigFileData()
    {
        Version = 0;
        Data = new Dictionary<int, GlobalData.LevelConfigData>();
    }
}
