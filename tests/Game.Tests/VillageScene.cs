// Opener of the village tests: the game started with a player, then the start's village scene.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class VillageScene
{
	/// <summary>Main with a player "Ann" (set up by setup), then the village loaded; "level", where Play leads,
	/// stands empty.</summary>
	public static Main Start(System.Action<PlayerSaveData> setup = null)
	{
		var main = Scenes.FirstScene();
		main.SaveData.playerList.Add(new Player("Ann"));
		main.SaveData.ActivePlayerIndex = 0;
		Host.Frame();
		setup?.Invoke(main.player.SaveData);
		Host.AddScene("level", () => Scenes.Node("Level"));
		SceneManager.LoadScene("village");
		return main;
	}

	public static DailyBonusList DailyBonus => Village.instance.frameReward.GetComponent<DailyBonusList>();

	/// <summary>The book map's button of a level.</summary>
	public static LevelButton LevelButton(int level) => Main.main.Book.GetComponentsInChildren<LevelButton>(true).First(b => b.Level == level);
}
