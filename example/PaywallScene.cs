// Stands in for the scene files demo and paywall (one screen): BuyNow with its title and buttons, the
// cross-promotion panel (crosspromotion) and the more-games banner (CrossPromotion).
using TMPro;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The screen a demo player is sent to. Its crosspromotion's Close leaves for the main menu, as BuyNow's
	/// MainMenu does; the banner shows the publisher's other games beside it.</summary>
	static void PaywallScene()
	{
		var canvas = Add<Canvas>("Canvas").transform;
		var buy = Add<BuyNow>("BuyNow", canvas);
		buy.labelTitle = Add<TextMeshProUGUI>("Title", buy.transform);
		Button("btBuy", buy.transform, buy.Buy);
		Button("btMainMenu", buy.transform, buy.MainMenu);

		var screen = Add<crosspromotion>("CrossPromotion", canvas);
		if (CrossPromotionUrl != null) screen.UpdateUrl = CrossPromotionUrl;
		screen.CrossGroup = Add<CanvasGroup>("Panel", screen.transform);
		screen.Email = "team@studio.example";
		screen.FacebookURL = "https://facebook.example/game";
		screen.TwitterURL = "https://twitter.example/game";
		Button("btEmail", screen.CrossGroup.transform, screen.SendEmail);
		Button("btFacebook", screen.CrossGroup.transform, screen.Facebook);
		Button("btTwitter", screen.CrossGroup.transform, screen.Twitter);
		Button("btClose", screen.CrossGroup.transform, screen.Close);

		var banner = Add<CrossPromotion>("MoreGames");
		if (MoreGamesUrl != null) banner.baseurl = MoreGamesUrl;
		banner.CrossSprite = Add<SpriteRenderer>("Art", banner.transform);
		banner.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(banner.Click);
	}
}
