// Stands in for the scene file credits: the credits with the button that leads back (Credits.Back).
using UnityEngine;

public static partial class Scenes
{
	static void CreditsScene()
	{
		var credits = Add<Credits>("Credits", Add<Canvas>("Canvas").transform);
		Button("btBack", credits.transform, credits.Back);
	}
}
