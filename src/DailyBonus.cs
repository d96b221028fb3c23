/*
 * Drives one daily reward chest. Update keeps its icon in line with the Bonus it was given,
 * showing one of two diamond images or a power-up sprite from the atlas. A click locks every chest
 * through the shared DailyBonusList instance and records this one as the clicked chest. A timed
 * open sequence then runs, after which the reward is granted and the list reveals the other
 * chests.
 */
using I2.Loc;

using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class DailyBonus : MonoBehaviour
{
    [Header("Editor")]
    public SpriteAtlas SpriteAtlas;

    public Image Image;
    public Image Diamond14;
    public Image Diamond32;
    public Animator Animator;

    [Header("Config")]
    public DailyBonusBonus Bonus;

    /// <summary>
    /// Runs every frame so the icon follows Bonus after DailyBonusList reassigns it on enable; a
    /// Bonus with no matching case leaves the images as they were.
    /// </summary>
    public void Update()
    {
        switch (Bonus)
        {
            case DailyBonusBonus.Diamonds32:
                Diamond14.gameObject.SetActive(false);
                Diamond32.gameObject.SetActive(true);
                Image.gameObject.SetActive(false);
                break;

            case DailyBonusBonus.Diamonds14:
                Diamond14.gameObject.SetActive(true);
                Diamond32.gameObject.SetActive(false);
                Image.gameObject.SetActive(false);
                break;

            case DailyBonusBonus.Sword2:
                Diamond14.gameObject.SetActive(false);
                Diamond32.gameObject.SetActive(false);
                Image.gameObject.SetActive(true);
                Image.sprite = SpriteAtlas.GetSprite("powerup_sword");
                break;

            case DailyBonusBonus.Whirlwind2:
                Diamond14.gameObject.SetActive(false);
                Diamond32.gameObject.SetActive(false);
                Image.gameObject.SetActive(true);
                Image.sprite = SpriteAtlas.GetSprite("powerup_whirlwind");
                break;

            case DailyBonusBonus.Club2:
                Diamond14.gameObject.SetActive(false);
                Diamond32.gameObject.SetActive(false);
                Image.gameObject.SetActive(true);
                Image.sprite = SpriteAtlas.GetSprite("powerup_club");
                break;

            case DailyBonusBonus.Lightning2:
                Diamond14.gameObject.SetActive(false);
                Diamond32.gameObject.SetActive(false);
                Image.gameObject.SetActive(true);
                Image.sprite = SpriteAtlas.GetSprite("powerup_lightning");
                break;
        }
    }

    public void Click()
    {
        // Disabling every chest button first stops a second chest being opened during the
        // sequence, and ClickedChest lets OpenAll skip this chest.
        DailyBonusList.instance.DisableClick();
        DailyBonusList.instance.ClickedChest = this;

        StartCoroutine(ChestBonus());
    }

    IEnumerator ChestBonus()
    {
        // The click-to-reward time is about 9.3 seconds: a 0.3 s bounce, 3 s in the open state,
        // then 6 s after the hide trigger.
        transform.DOScale(Vector3.one * 1.3f, 0.3f).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(0.3f);
        Animator.SetTrigger("Open");
        MasterAudio.PlaySound("sfx_chest_open");
        MasterAudio.PlaySound("levelitem_found");
        yield return new WaitForSeconds(3.0f);
        Animator.SetTrigger("Hide");
        yield return new WaitForSeconds(6.0f);
        // The reward comes only at the end of the coroutine, so deactivating this chest's object
        // before then stops it and nothing is granted.
        SpawnBonus();
        DailyBonusList.instance.OpenAll();
    }

    /// <summary>
    /// Diamond bonuses spawn the number in the enum name at the chest's position; power-up bonuses
    /// add 2 straight to the saved quantity. No save happens here, but OpenAll saves right after
    /// this call.
    /// </summary>
    public void SpawnBonus()
    {
        switch (Bonus)
        {
            case DailyBonusBonus.Diamonds32:
                DiamondBonus.SpawnVillage(transform.position, 32);
                break;
            case DailyBonusBonus.Diamonds14:
                DiamondBonus.SpawnVillage(transform.position, 14);
                break;
            case DailyBonusBonus.Sword2:
                Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Qtde += 2;
                break;
            case DailyBonusBonus.Whirlwind2:
                Main.main.player.GetPowerUpSave(LevelPowerUps.Whirlwind).Qtde += 2;

                break;
            case DailyBonusBonus.Club2:
                Main.main.player.GetPowerUpSave(LevelPowerUps.Club).Qtde += 2;

                break;
            case DailyBonusBonus.Lightning2:
                Main.main.player.GetPowerUpSave(LevelPowerUps.Lightning).Qtde += 2;

                break;
        }
    }
}
