/*
 * Represents one village building. It stays hidden until bought, shows its name frame on hover,
 * and plays the build sequence when purchased. Buy starts the BuyAnim coroutine: it blocks the UI
 * and hides the village interface, fades the building in with particles for eight seconds, shows
 * the interface again and saves. It then opens the goal popup, grants the building's bonus with
 * diamonds, fires BougEvent and counts the purchase toward a trophy. IsBoughtThenShow restores an
 * already-bought building on load without the animation or rewards. Everything goes through
 * Village.instance, so that screen must be enabled.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class VillageItem : MonoBehaviour
{
	public CanvasGroup CanvasGroup;

	public CanvasGroup CanvasGroupItemName;

	public List<ParticleSystem> ParticlesBuild;

	[Header("Config")]
	public string ItemName;

	[Header("3D Models")]
	public List<GameObject> ModelsList = new List<GameObject>();

	public BoughtBonus BoughtBonus;

	public string Goal;

	public Sprite BuySprite;

	public int Price = 200;

	/// <summary>
	/// Diamonds spawned at the store button for every purchase, whatever the bonus type.
	/// </summary>
	public int DiamondBonusValue = 10;

	/// <summary>
	/// Invoked at the very start of BuyAnim; BougEvent fires at the end, after the bonus is
	/// granted.
	/// </summary>
	[Header("Events")]
	public UnityEvent BeforeBougEvent;

	public UnityEvent BougEvent;

	private ColliderDetectMouseover ColliderDetectMouseover;

	[Header("Runtime")]
	public bool FrameNameVisible;

	private void Awake()
	{
		// Requires a ColliderDetectMouseover on this object and a child named "frameBuilding" with
		// a CanvasGroup. The name frame starts hidden.
		ColliderDetectMouseover = base.gameObject.GetComponent<ColliderDetectMouseover>();
		CanvasGroupItemName = base.transform.Find("frameBuilding").GetComponent<CanvasGroup>();
		CanvasGroupItemName.gameObject.SetActive(value: false);
	}

	private void Update()
	{
		// The name frame appears only when no modal is open and it is not already visible. Hiding
		// is requested once, when the pointer is elsewhere while the frame is visible.
		if (Dialogs.Modals.Count == 0 && ColliderDetectMouseover.MouseOver && !FrameNameVisible)
		{
			ShowItemName();
		}
		if (!ColliderDetectMouseover.MouseOver && FrameNameVisible)
		{
			HideItemName();
		}
	}

	public void Buy(StoreButton button)
	{
		// Activated first because a coroutine cannot be started on an inactive GameObject.
		base.gameObject.SetActive(value: true);
		StartCoroutine(BuyAnim(button));
	}

	private IEnumerator BuyAnim(StoreButton button)
	{
		BeforeBougEvent.Invoke();
		// The UI block lasts as long as the eight-second fade and particles.
		Main.main.SetBlockedUiTickCount(8f);
		Village.instance.HideInterface();
		CanvasGroup.alpha = 0f;
		CanvasGroup.DOFade(1f, 8f);
		foreach (ParticleSystem particlesBuild in ParticlesBuild)
		{
			particlesBuild.Play();
		}
		yield return new WaitForSeconds(8f);
		foreach (ParticleSystem item in ParticlesBuild)
		{
			item.Stop();
		}
		Village.instance.ShowInterface();
		Main.main.Save();
		yield return new WaitForSeconds(1f);
		Village.instance.frameGoalCompleted.Show(Goal);
		// Power-up bonuses unlock the power-up with a quantity of 1, spawn diamonds and show a
		// message. The sound plays now and again from the message callback.
		switch (BoughtBonus)
		{
		case BoughtBonus.PowerupSword:
			Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Unlocked = true;
			Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Qtde = 1;
			DiamondBonus.SpawnVillage(button.transform.position, DiamondBonusValue);
			Village.instance.frameMessage.Show("unlocked_sword", null, autoClose: false, delegate
			{
				MasterAudio.PlaySound("sfx_achievementunlocked");
			});
			MasterAudio.PlaySound("sfx_achievementunlocked");
			break;
		case BoughtBonus.PowerupClub:
			Main.main.player.GetPowerUpSave(LevelPowerUps.Club).Unlocked = true;
			Main.main.player.GetPowerUpSave(LevelPowerUps.Club).Qtde = 1;
			DiamondBonus.SpawnVillage(button.transform.position, DiamondBonusValue);
			Village.instance.frameMessage.Show("unlocked_club", null, autoClose: false, delegate
			{
				MasterAudio.PlaySound("sfx_achievementunlocked");
			});
			MasterAudio.PlaySound("sfx_achievementunlocked");
			break;
		case BoughtBonus.PowerupWhirlwind:
			Main.main.player.GetPowerUpSave(LevelPowerUps.Whirlwind).Unlocked = true;
			Main.main.player.GetPowerUpSave(LevelPowerUps.Whirlwind).Qtde = 1;
			DiamondBonus.SpawnVillage(button.transform.position, DiamondBonusValue);
			Village.instance.frameMessage.Show("unlocked_whirlwind", null, autoClose: false, delegate
			{
				MasterAudio.PlaySound("sfx_achievementunlocked");
			});
			MasterAudio.PlaySound("sfx_achievementunlocked");
			break;
		case BoughtBonus.PowerupLightning:
			Main.main.player.GetPowerUpSave(LevelPowerUps.Lightning).Unlocked = true;
			Main.main.player.GetPowerUpSave(LevelPowerUps.Lightning).Qtde = 1;
			DiamondBonus.SpawnVillage(button.transform.position, DiamondBonusValue);
			Village.instance.frameMessage.Show("unlocked_lightning", null, autoClose: false, delegate
			{
				MasterAudio.PlaySound("sfx_achievementunlocked");
			});
			MasterAudio.PlaySound("sfx_achievementunlocked");
			break;
		case BoughtBonus.DailyBonus:
		{
			// The button is raised to the last sibling so it draws above the message. Its old
			// index is restored in the first callback, and the second callback reveals the button
			// and its arrow.
			int oldindex = Village.instance.btDailyBonus.GetComponent<RectTransform>().GetSiblingIndex();
			Village.instance.btDailyBonus.GetComponent<RectTransform>().SetAsLastSibling();
			Village.instance.frameMessage.Show("unlocked_dailybonus", delegate
			{
				Village.instance.btDailyBonus.GetComponent<RectTransform>().SetSiblingIndex(oldindex);
			}, autoClose: false, delegate
			{
				Village.instance.btDailyBonus.gameObject.SetActive(value: true);
				Village.instance.ArrowDailyBonus.gameObject.SetActive(value: true);
				MasterAudio.PlaySound("sfx_achievementunlocked");
			});
			MasterAudio.PlaySound("sfx_achievementunlocked");
			DiamondBonus.SpawnVillage(button.transform.position, DiamondBonusValue);
			break;
		}
		case BoughtBonus.None:
			DiamondBonus.SpawnVillage(button.transform.position, DiamondBonusValue);
			break;
		}
		BougEvent.Invoke();
		// Trophy 4 is counted once per bought building, and the bonus and the count are saved.
		Main.main.player.SaveData.GetTrophySave(4).Value++;
		Main.main.Save();
	}

	/// <summary>
	/// Restores a bought building on load. It shows the goal popup only if that goal is not yet
	/// completed, and it only sets Unlocked, so stored quantities are left alone.
	/// </summary>
	public void IsBoughtThenShow()
	{
		base.gameObject.SetActive(value: true);
		if (!Main.main.player.SaveData.GetGoalSave(Goal).Completed)
		{
			Village.instance.frameGoalCompleted.Show(Goal);
		}
		switch (BoughtBonus)
		{
		case BoughtBonus.PowerupSword:
			Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Unlocked = true;
			break;
		case BoughtBonus.PowerupClub:
			Main.main.player.GetPowerUpSave(LevelPowerUps.Club).Unlocked = true;
			break;
		case BoughtBonus.PowerupWhirlwind:
			Main.main.player.GetPowerUpSave(LevelPowerUps.Whirlwind).Unlocked = true;
			break;
		case BoughtBonus.PowerupLightning:
			Main.main.player.GetPowerUpSave(LevelPowerUps.Lightning).Unlocked = true;
			break;
		}
	}

	public void BeforeFadeIn()
	{
		foreach (GameObject models in ModelsList)
		{
			models.gameObject.SetActive(value: false);
		}
	}

	public void FadeIn()
	{
		foreach (GameObject model in ModelsList)
		{
			if (model.GetComponent<AnimationUtils>())
			{
				// RandomInvisible is cleared on the model before it is shown for the fade.
				model.GetComponent<AnimationUtils>().RandomInvisible = false;
			}
			model.gameObject.SetActive(value: true);
			// Reading .material gives this renderer its own material instance. Alpha starts at 0
			// and tweens to 1 over five seconds, and each step looks up the SkinnedMeshRenderer
			// again.
			model.GetComponentInChildren<SkinnedMeshRenderer>().material.color = new Color(1f, 1f, 1f, 0f);
			DOTween.ToAlpha(() => model.GetComponentInChildren<SkinnedMeshRenderer>().material.color, delegate(Color x)
			{
				model.GetComponentInChildren<SkinnedMeshRenderer>().material.color = x;
			}, 1f, 5f);
		}
	}

	public void ShowItemName()
	{
		// Completing a running hide fade also runs its OnComplete, which deactivates the frame.
		// That is why the frame is reactivated and the flag set afterwards.
		CanvasGroupItemName.DOKill(true);
		CanvasGroupItemName.gameObject.SetActive(value: true);
		CanvasGroupItemName.alpha = 0f;
		CanvasGroupItemName.DOFade(1f, 0.5f);
		FrameNameVisible = true;
	}

	public void HideItemName()
	{
		CanvasGroupItemName.DOKill(true);
		// FrameNameVisible is cleared as the fade starts, so Update asks for it once and it plays.
		FrameNameVisible = false;
		CanvasGroupItemName.DOFade(0f, 0.3f).OnComplete(delegate
		{
			CanvasGroupItemName.gameObject.SetActive(value: false);
		});
	}
}
