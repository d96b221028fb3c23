// Small helpers called as statics and as extensions.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GameUtils
{
	/// <summary>
	/// Returns a new vector offset by x, y and z, with z defaulting to 0, so (1, 2, 3).Translate(1,
	/// 1) gives (2, 3, 3).
	/// </summary>
	public static Vector3 Translate(this Vector3 v, float x, float y, float z = 0)
	{
		return new Vector3(v.x + x, v.y + y, v.z + z);
	}

	/// <summary>
	/// Fisher-Yates shuffle in place: i walks from the last index down to 1 and swaps with a j
	/// drawn from 0..i, so lists of 0 or 1 items are left as they are; a null rng gets a fresh
	/// System.Random.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list, System.Random rng = null)
	{
		if (rng == null) rng = new System.Random();
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = rng.Next(i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>
	/// Runs action after delay seconds of scaled time as a coroutine on mb, so it never runs if
	/// mb's object is deactivated or mb is destroyed first.
	/// </summary>
	public static void DelayedEvent(this MonoBehaviour mb, float delay, Action action)
	{
		mb.StartCoroutine(Delayed(delay, action));
	}

	static IEnumerator Delayed(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	/// <summary>Clock text without unit labels, e.g. 77 gives "01:17".</summary>
	public static string SecondsToTimeTextWithOutLabels(int seconds)
	{
		// Minutes are not capped at an hour: 3725 gives "62:05".
		return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
	}

	/// <summary>The stem of the StreamingAssets translation file.</summary>
	public static string AsLanguageCode(GameLanguage language)
	{
		// AutoDetect and English both fall to the default and give "en".
		switch (language)
		{
			case GameLanguage.French: return "fr";
			case GameLanguage.German: return "de";
			case GameLanguage.Spanish: return "es";
			case GameLanguage.Dutch: return "nl";
			case GameLanguage.Italian: return "it";
			case GameLanguage.Portuguese: return "pt";
			default: return "en";
		}
	}

	/// <summary>The I2 language name, as the options dialog sets it.</summary>
	public static string AsLanguageName(GameLanguage language)
	{
		// AutoDetect falls to the default, as English does.
		switch (language)
		{
			case GameLanguage.French: return "French";
			case GameLanguage.German: return "German";
			case GameLanguage.Spanish: return "Spanish";
			case GameLanguage.Dutch: return "Dutch";
			case GameLanguage.Italian: return "Italian";
			case GameLanguage.Portuguese: return "Portuguese (Brazil)";
			default: return "English (United States)";
		}
	}
}
