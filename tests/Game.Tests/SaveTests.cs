/*
 * Fills a save with two players and global settings, writes it with Main.Save into Host.DataPath,
 * restarts, loads it into a fresh Main and checks that each value comes back.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests : EngineTest
{
	[Fact]
	public void SaveWritesTheFileAndLoadReadsItBack()
	{
		var main = Scenes.FirstScene();
		// The save folder is set on both Main instances, since Save and Load work in the folder
		// each one is given.
		main.SaveFolder = Host.DataPath;
		main.SaveData.playerList.Add(new Player("Ann"));
		main.SaveData.playerList.Add(new Player("Bob"));
		main.SaveData.playerList[0].SaveData.Gold = 120;
		main.SaveData.playerList[1].SaveData.Level = 7;
		main.SaveData.playerList[1].SaveData.GameMode = GameMode.gmTimed;
		main.SaveData.ActivePlayerIndex = 1;
		main.SaveData.MusicVolume = 0.25f;
		main.SaveData.CustomCursor = false;
		main.Save();
		Assert.True(File.Exists(Path.Combine(Host.DataPath, "save.sav")));

		// Restart drops the first Main, so the values can only come from the file.
		Restart();
		var fresh = Scenes.FirstScene();
		fresh.SaveFolder = Host.DataPath;
		fresh.Load();
		var data = fresh.SaveData;
		Assert.Equal(new[] { "Ann", "Bob" }, data.playerList.ConvertAll(p => p.Name));
		Assert.Equal(120, data.playerList[0].SaveData.Gold);
		Assert.Equal(7, data.playerList[1].SaveData.Level);
		Assert.Equal(GameMode.gmTimed, data.playerList[1].SaveData.GameMode);
		Assert.Equal(1, data.ActivePlayerIndex);
		Assert.Equal(0.25f, data.MusicVolume);
		Assert.False(data.CustomCursor);
		Assert.Empty(Host.Errors);
	}
}
