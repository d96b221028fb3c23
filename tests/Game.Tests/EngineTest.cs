using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Each test starts on a clean engine with a save folder of its own.</summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		Restart();
		Host.DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Host.DataPath);
		// The cross promotion of the paywall and demo screens asks this machine, where nothing answers.
		Scenes.CrossPromotionUrl = Scenes.MoreGamesUrl = TestServer.FreeUrl();
	}

	/// <summary>A fresh engine, as after quitting and starting the game again; the save folder stays.</summary>
	protected static void Restart()
	{
		Host.Reset();
		Dialogs.Modals.Clear();
		BoardEditor.Running = false;
		// A new start begins in the first language of the game's terms, until the save sets one.
		I2.Loc.LocalizationManager.CurrentLanguage = "English (United States)";
		// Boards are dealt by UnityEngine.Random: a fixed seed deals the same ones on every run.
		UnityEngine.Random.InitState(1);
	}

	/// <summary>The start run on the save folder with these typed commands, ending with no error logged; what it printed.</summary>
	protected static string Play(params string[] commands)
	{
		var (stdin, stdout, output) = (Console.In, Console.Out, new StringWriter());
		Console.SetIn(new StringReader(string.Join("\n", commands)));
		Console.SetOut(output);
		try { Assert.Equal(0, Program.Main(new[] { Host.DataPath })); }
		finally { Console.SetIn(stdin); Console.SetOut(stdout); }
		return output.ToString();
	}

	public void Dispose() => Host.Reset();
}
