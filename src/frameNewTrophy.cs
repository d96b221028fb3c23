/*
 * Detects trophy tiers the player has newly reached and shows them one at a time in a popup.
 * CheckNewTrophiesIfNeeded compares each trophy's saved Value with its three thresholds, marks a
 * newly reached tier with ShowedDialog 1 and queues the trophy in the static NewTrophies list.
 * When the popup is inactive, it shows the head of the queue. Show picks the first tier still at
 * 1, marks it 2 and fills in the localized text. AnimateShow slides the popup in and out, saves
 * and deactivates it, which lets the next queued trophy appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using I2.TextAnimation;
using TMPro;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

// Frame que mostra o texto informando sobre o trofeu q acabo de ser adquirido
public class frameNewTrophy : MonoBehaviour
{

    public TextMeshProUGUI labelTrophyName;
	public TextMeshProUGUI labelTrophyDescription;

    /// <summary>
    /// CheckNewTrophiesIfNeeded walks the list on Main.main.frameNewTrophy, not the list of the
    /// instance it is called on.
    /// </summary>
    public List<Trophy> Trophies;

    /// <summary>
    /// Time added up by CheckNewTrophiesIfNeeded; nothing in this class resets it, so once it
    /// passes 2 seconds every later call runs the check.
    /// </summary>
    [NonSerialized] public static float TrophieTickCount = 0;
    /// <summary>
    /// Static queue shared by all instances. A trophy is added once per tier reached, and Show
    /// works out which tier to display from the ShowedDialog states.
    /// </summary>
    public static List<Trophy> NewTrophies = new List<Trophy>();




    void Awake()
    {

    }

    void Update()
    {
    }

    public void Show(Trophy Trophy)
    {
        if (Trophy.Config.TrophyNumber == Main.main.player.SaveData.NeedShowTrophyHelp)
            Main.main.Book.FirstTrophy = Trophy;
        gameObject.SetActive(true);

		
		// The name term is "trophy" followed by the number, e.g. "trophy5" for trophy 5.
		labelTrophyName.text = LocalizationManager.GetTranslation("trophy" + Trophy.Config.TrophyNumber, true);

		// Tiers are checked lowest first, so a trophy queued twice shows tier 1 and then tier 2.
		// The final else marks tier 3 as shown without checking its state.
		if (Trophy.TrophySave.Level1ShowedDialog == 1)
        {
            Trophy.TrophySave.Level1ShowedDialog = 2;
            // Trophy 4's first tier has its own text term. The threshold is passed as the SetText
            // value that fills the numeric placeholder in the translation.
            labelTrophyDescription.SetText(Trophy.Config.TrophyNumber == 4 ? LocalizationManager.GetTermTranslation("trophy4description_first", true) : LocalizationManager.GetTermTranslation("trophy" + Trophy.Config.TrophyNumber + "description", true), Trophy.Config.Progress1);
		}
		else if (Trophy.TrophySave.Level2ShowedDialog == 1)
        {
            Trophy.TrophySave.Level2ShowedDialog = 2;
			labelTrophyDescription.SetText(LocalizationManager.GetTermTranslation("trophy" + Trophy.Config.TrophyNumber + "description", true), Trophy.Config.Progress2);
		}
		else
		{
			Trophy.TrophySave.Level3ShowedDialog = 2;
			labelTrophyDescription.SetText(LocalizationManager.GetTermTranslation("trophy" + Trophy.Config.TrophyNumber + "description", true), Trophy.Config.Progress3);
		}

        StartCoroutine(AnimateShow());

		MasterAudio.PlaySound("sfx_achievementunlocked");
	}

	IEnumerator AnimateShow()
	{

		labelTrophyName.gameObject.SetActive(true);
		labelTrophyDescription.gameObject.SetActive(false);

		labelTrophyName.GetComponent<TextAnimation>().StopAllAnimations(true);
		// The popup starts below, at y -50, and bounces up to y 38 over 2 seconds.
		transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-160, -50);

		transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-160, 38), 2.0f).SetEase(Ease.OutBounce);
		
		// Timeline: 2 s sliding in, 1 s showing the name, 3 s showing the description, 2 s sliding
		// out, so each popup takes about 8 seconds.
		yield return new WaitForSeconds(2);
		labelTrophyName.GetComponent<TextAnimation>().PlayAnim();

		yield return new WaitForSeconds(1);
		labelTrophyName.gameObject.SetActive(false);
		labelTrophyDescription.gameObject.SetActive(true);
		labelTrophyDescription.GetComponent<TextAnimation>().StopAllAnimations(true);
		labelTrophyDescription.GetComponent<TextAnimation>().PlayAnim();

		yield return new WaitForSeconds(3);
		transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-160, -50), 2.0f).SetEase(Ease.InBounce);
		yield return new WaitForSeconds(2);
		// Saving here stores the ShowedDialog value of 2 that Show set. Deactivating afterwards
		// lets CheckNewTrophiesIfNeeded dequeue the next trophy.
		Main.main.Save();
        gameObject.SetActive(false);
	}

    public void CheckNewTrophiesIfNeeded()
    {
        // Dont work in MainMenu
        if (Main.main == null || Main.main.player == null || Main.main.player.SaveData == null)
            return;

        TrophieTickCount += Time.deltaTime;

        if (TrophieTickCount > 2 && Main.main.player != null)
        {
            foreach (Trophy trophy in Main.main.frameNewTrophy.Trophies)
            {
                if (trophy != null)
                {
                    try
                    {
                        // Fetches the save again on every pass so the trophy reads the current
                        // player's data; GetTrophySave creates the record if it is missing.
                        trophy.TrophySave = Main.main.player.SaveData.GetTrophySave(trophy.Config.TrophyNumber);

                        // ShowedDialog 0 means not reached, 1 means reached and waiting for its
                        // popup, 2 means shown. One pass can queue several tiers, e.g. Progress1
                        // 3, Progress2 10 and Value 12 queue tiers 1 and 2 together.
                        if (trophy.TrophySave.Value >= trophy.Config.Progress1 && trophy.TrophySave.Level1ShowedDialog == 0)
                        {
                            trophy.TrophySave.Level1ShowedDialog = 1;
                            if (Main.main.player.SaveData.NeedShowTrophyHelp == -1)
                            {
                                Main.main.player.SaveData.NeedShowTrophyHelp = trophy.Config.TrophyNumber;
                            }
                            NewTrophies.Add(trophy);

                            // Trophies 7 and 17 reset Value to 0 after tiers 1 and 2 and set the
                            // matching Board timer to 5. The next tier then counts up from zero
                            // and cannot be queued in the same pass.
                            if (trophy.Config.TrophyNumber == 7)
                            {
                                trophy.TrophySave.Value = 0;
                                Board.CanCheckChainExplosion = 5f;
                            }

                            if (trophy.Config.TrophyNumber == TrophyIndex.ComboMaster)
                            {
                                trophy.TrophySave.Value = 0;
                                Board.CanCheckComboMaster = 5f;
                            }
                        }

                        if (trophy.TrophySave.Value >= trophy.Config.Progress2 && trophy.TrophySave.Level2ShowedDialog == 0)
                        {
                            trophy.TrophySave.Level2ShowedDialog = 1;
                            NewTrophies.Add(trophy);

                            if (trophy.Config.TrophyNumber == 7)
                            {
                                trophy.TrophySave.Value = 0;
                                Board.CanCheckChainExplosion = 5f;
                            }

                            if (trophy.Config.TrophyNumber == TrophyIndex.ComboMaster)
                            {
                                trophy.TrophySave.Value = 0;
                                Board.CanCheckComboMaster = 5f;
                            }
                       }
                        if (trophy.TrophySave.Value >= trophy.Config.Progress3 && trophy.TrophySave.Level3ShowedDialog == 0)
                        {
                            trophy.TrophySave.Level3ShowedDialog = 1;
                            NewTrophies.Add(trophy);
                        }
                    }
                    catch (Exception)
                    {
                        // Logs the trophy and player context, then rethrows, so the error still
                        // ends this pass.
                        Debug.LogError("Error Checking Trophy : " + trophy + " - " + trophy.TrophySave + " - " + trophy.Config + " - Player " + Main.main + " - " + Main.main.player);
                        throw;
                    }
                }
            }

            // Only one popup runs at a time: the next trophy is dequeued only while the frame is
            // inactive.
            if (!Main.main.frameNewTrophy.gameObject.activeSelf)
            {
                if (NewTrophies.Count > 0)
                {
                    Main.main.frameNewTrophy.Show(NewTrophies[0]);
                    NewTrophies.RemoveAt(0);
                }
            }
        }
    }

}
