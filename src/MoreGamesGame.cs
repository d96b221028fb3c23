/*
 * Opens the store page for another game when its button is used, choosing the link from the
 * configured publisher, the platform and the configured language.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MoreGamesGame : MonoBehaviour
{
	public Image Image;

	public string LinkWindows;

	public string LinkWindowsDE;

	public string LinkMac;

	public string LinkGarriTix = "http://www.garritix.com";

	public void OpenGame()
	{
		// One publisher setting always opens the single fixed link. Otherwise macOS gets LinkMac,
		// a German configuration gets LinkWindowsDE, and everything else gets LinkWindows.
		if (Main.main.Config.Publisher == Publisher.GarriTix)
		{
			Application.OpenURL(LinkGarriTix);
		}
		else
		{
			Application.OpenURL((Application.platform == RuntimePlatform.OSXPlayer) ? LinkMac : ((Main.main.Config.GameLanguage == GameLanguage.German) ? LinkWindowsDE : LinkWindows));
		}
	}

	private void Update()
	{
	}
}
