// Jobs I1-I6: the designer's tools, run on the UnityEditor stand-in as the editor starts them, on real files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welrinor.Dalmelix;
using Welrinor.Dalmelix.API;
using Xunit;

namespace Game.Tests
{
	public class EditorToolsTests : GameTest
	{
		readonly string assets = Directory.CreateTempSubdirectory().FullName;
		readonly List<string> log = new List<string>();

		public EditorToolsTests()
		{
			Application.logMessageReceived += (message, stack, type) => log.Add(message);
		}

		string MapData { get { return Path.Combine(assets, "Bubble Shooter Original", "Resources", "MapData"); } }
		string Config { get { return Path.Combine(MapData, "GameLevelsConfig.csv"); } }
		string LevelFile(int level) { return Path.Combine(MapData, "Levels", "config_level_data_" + level + ".txt"); }

		// The project's Assets folder as the shuffle tool reads it: the level config and a data file per level.
		string[] CopyLevelData()
		{
			Directory.CreateDirectory(Path.Combine(MapData, "Levels"));
			File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "MapData", "GameLevelsConfig.csv"), Config);
			for (int level = 101; level <= 1500; level++) File.WriteAllText(LevelFile(level), "data " + level);
			Application.dataPath = assets;
			return File.ReadAllLines(Config);
		}

		[Fact]
		public void I1_LevelShuffle_DryRunOnlyLogs_ThenSwapsLevelsWithinTheirBatchInTheConfigAndTheDataFiles()
		{
			var before = CopyLevelData();
			Place<EditorLevelShuffle>();  // a dry run, as the tool starts
			EngineLoop.Frame();
			Assert.Equal(before, File.ReadAllLines(Config));
			Assert.All(new[] { 101, 777, 1500 }, l => Assert.Equal("data " + l, File.ReadAllText(LevelFile(l))));
			Assert.Contains(log, m => m.StartsWith("Replacing Level ["));

			Place<EditorLevelShuffle>().isDryRun = false;  // as set in the inspector before play
			EngineLoop.Frame();
			var after = File.ReadAllLines(Config);
			Assert.Equal(before.Length, after.Length);
			int moved = 0;
			for (int i = 2; i < before.Length; i++)  // level L is on line L + 1, after the version and the header
			{
				int level = i - 1;
				if (level < 101 || level > 1500 || level % 100 == 0) { Assert.Equal(before[i], after[i]); continue; }
				int from = int.Parse(File.ReadAllText(LevelFile(level)).Substring(5));
				Assert.Equal((level - 101) / 50, (from - 101) / 50);
				Assert.NotEqual(0, from % 100);
				Assert.Equal(level + before[from + 1].Substring(from.ToString().Length), after[i]);
				if (from != level) moved++;
			}
			Assert.True(moved > 1000);
			Assert.Equal(1400, Enumerable.Range(101, 1400).Select(l => File.ReadAllText(LevelFile(l))).Distinct().Count());
			Assert.Equal(2, log.Count(m => m == "---- Done -----"));
		}

		// The map's image panels as the editor shows them: each child holds child/child/Image.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void I5_SpawnSprites_MapImagesBecomeWorldSpritesInEditMode(bool clean)
		{
			Application.isPlaying = false;
			var parent = new GameObject("WorldSprites");
			new GameObject("Earlier").transform.SetParent(parent.transform, false);
			var map = new GameObject("Map");
			map.SetActive(false);
			var images = new List<Image>();
			for (int i = 1; i <= 2; i++)
			{
				var panel = new GameObject("Panel");
				panel.transform.SetParent(map.transform, false);
				var holder = new GameObject("Holder");
				holder.transform.SetParent(panel.transform, false);
				var image = new GameObject("map " + (i * 6)).AddComponent<Image>();
				image.transform.SetParent(holder.transform, false);
				image.transform.position = new Vector3(0, 15.36f * i, 0);
				image.sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero, 100);
				images.Add(image);
			}
			var tool = map.AddComponent<EditorSpawnSprites>();
			tool.parent = parent.transform;
			tool.CLEAN = clean;
			map.SetActive(true);

			Assert.Equal(new[] { "WorldSprite06", "WorldSprite12" }, Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).name));
			var spawned = parent.GetComponentsInChildren<SpriteRenderer>();
			Assert.Equal(images.Select(i => i.sprite), spawned.Select(s => s.sprite));
			Assert.Equal(30.72f, spawned[1].transform.position.y, 3);
			Assert.All(spawned, s => Assert.Equal(-2, s.sortingOrder));
			Assert.All(images, i => Assert.True(clean ? i == null : !i.enabled));
			Assert.Equal(clean, tool == null);
			if (!clean) Assert.False(tool.enabled);
		}

		[Fact]
		public void I6_DalmelixSetting_ChangesMarkTheAssetDirtyAndReachTheApi()
		{
			var setting = DalmelixAPISetting.Instance;
			setting.SetGameId("game-7");
			setting.SetAPIKey("key-7");
			setting.SetGameId("game-7");  // unchanged: not marked again
			DalmelixAPISetting.enableLogging(true);
			Assert.Equal(3, log.Count(m => m == "EditorUtility.SetDirty: DalmelixAPISetting"));

			DalmelixAPI.Instance.Initialize();
			Assert.Equal("game-7", DalmelixAPI.Instance.DalmelixGameId);
			Assert.True(DalmelixAPI.Instance.enableLogging);
			Assert.True(DalmelixAPI.Instance.isTest);  // as the asset in Resources holds it
		}
	}
}
