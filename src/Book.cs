/*
 * Trophy book dialog. On enable it starts every page and shows only the one saved as active. When
 * a goal can be unlocked, it jumps to page index 1 and chooses that page's inner page. Update
 * keeps the unclaimed-trophy badge current on every frame.
 */
using TMPro;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Book : MonoBehaviour
{
	public List<BookPage> Pages;
	public ParticleSystem ParticleUnlockGoal;
	public TextMeshProUGUI labelNewTrophies;
	public CanvasGroup btClainArrow;
	public frameLevelInfo frameLevelInfo;

	[Header("First Trophy")]
	public Dialog FirstTrophyDialog;
	public RectTransform FirstTrophyDialogBlack;
	public CanvasGroup FirstTrophyDialogInfo;

	[Header("Runtime")]
	public Trophy FirstTrophy;

	public BookTab ActiveTab;

	private void OnEnable()
	{
		this.ActiveTab = null;
		int index = 0;
		foreach (BookPage page in this.Pages)
		{
			page.StartPage();
			// The ActiveTab reset above stays null if no page matches the saved index.
			page.gameObject.SetActive(index == Main.main.player.SaveData.ActiveBookPageIndex);
			if (page.gameObject.activeSelf)
			{
				this.ActiveTab = page.BookTab;
			}
			index++;
		}

		if (Main.main.player.SaveData.HasGoalToUnlock())
		{
			if (Main.main.player.SaveData.ActiveBookPageIndex != 1)
			{
				this.ShowPage(1);
			}
			// Chooses inner page 2 when the unlockable goal is on page 2, otherwise inner page 1.
			this.Pages[1].GoalActivePage = Main.main.player.SaveData.HasGoalToUnlockOnPage2() ? 2 : 1;
			this.Pages[1].UpdateVisiblePages();
		}

		// The first-trophy info and the claim arrow start fully transparent on every opening.
		this.FirstTrophyDialogInfo.alpha = 0;
		this.btClainArrow.alpha = 0;
	}

	public void OnDisable()
	{
		this.ParticleUnlockGoal.gameObject.SetActive(false);
		Main.main.frameDiamonds.Hide(0);
	}

	/// <summary>
	/// Switches only when the tab differs. It relies on OnEnable having set ActiveTab, and it saves
	/// the index so the book reopens on that page.
	/// </summary>
	public void ShowPage(int Index)
	{
		if (this.ActiveTab != this.Pages[Index].BookTab)
		{
			this.ActiveTab.BookPage.gameObject.SetActive(false);
			Main.main.player.SaveData.ActiveBookPageIndex = Index;
			this.ActiveTab = this.Pages[Index].BookTab;
			this.ActiveTab.BookPage.gameObject.SetActive(true);
		}
	}

	void Update()
	{
		if (Main.main.player != null)
		{
			labelNewTrophies.text = Main.main.player.SaveData.TotalUnclaimedTrophies().ToString();
			// The badge's parent is hidden while nothing is unclaimed.
			labelNewTrophies.transform.parent.gameObject.SetActive(Main.main.player.SaveData.TotalUnclaimedTrophies() > 0);
		}
	}

	public void HideClainArrow()
	{
		if (btClainArrow.gameObject.activeSelf)
		{
			// Fades out over one second and only then deactivates the arrow, so the activeSelf
			// check stops repeat fades afterwards.
			btClainArrow.DOFade(0, 1).OnComplete(()=>
			{
				btClainArrow.gameObject.SetActive(false);
			});
		}
	}

	public void Show()
	{
		Dialogs.ShowDialog(this.gameObject);
	}
}
