/*
 * Shows one village goal bound to a save entry by Tag. GetValueAndUpdate reads that entry, shows
 * the check when it is completed and hides the goal unless it is unlocked or waiting to unlock.
 * UnlockNow plays the reveal: the goal fades in, a particle plays beside it and the label types
 * out. Only then is the entry marked unlocked.
 */
using I2.Loc;

using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Goal : MonoBehaviour
{
    [Header("Config")]
    public string Tag = "";

    [Header("Editor")]
    public TextMeshProUGUI labelText;

    public Image Check;

    [Header("Runtime")]
    public GoalSave GoalSave;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void GetValueAndUpdate()
    {
        GoalSave = Main.main.player.SaveData.GetGoalSave(Tag);
        Check.gameObject.SetActive(GoalSave.Completed);

        gameObject.SetActive(Active());
    }

    public bool Active()
    {
        return GoalSave.Unlocked || GoalSave.NeedUnlockNow;
    }

    public void UnlockNow()
    {
        gameObject.SetActive(true);
        // Run on Main rather than on this goal, so the reveal finishes and the save flags are set
        // even if this object is deactivated part-way.
        Main.main.StartCoroutine(UnlockNowAnimation());
    }

    private IEnumerator UnlockNowAnimation()
    {
        Main.main.SetBlockedUiTickCount(3);
        MasterAudio.PlaySound("sfx_task_completed");

        labelText.maxVisibleCharacters = 0;
        GetComponent<CanvasGroup>().alpha = 0;

        yield return new WaitForSeconds(1.0f);
        // The particle is placed 175 units right and 20 units down from the goal.
        Main.main.Book.ParticleUnlockGoal.transform.position = GameUtils.Translate(transform.position, 175, -20, 0);
        Main.main.Book.ParticleUnlockGoal.gameObject.SetActive(true);
        Main.main.Book.ParticleUnlockGoal.Play();

        GetComponent<CanvasGroup>().DOFade(1, 0.5f);

        yield return new WaitForSeconds(0.5f);
        labelText.DOMaxVisibleCharacters(labelText.text.Length, 2);

        yield return null;

        GoalSave.NeedUnlockNow = false;
        GoalSave.Unlocked = true;
    }
}
