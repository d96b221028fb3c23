/*
 * Slides down a banner for a goal that has just been completed. Show marks the goal completed in
 * the save and blocks the UI. The banner tweens down over 2 s, the check mark pops in from 2 s,
 * and from 5 s the banner slides back up and deactivates. Enabling the banner hides the play
 * button and disabling it shows the button again.
 */
using I2.Loc;

using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class frameGoalCompleted : MonoBehaviour
{
    public Image Check;
    public TextMeshProUGUI labelGoal;

    public RectTransform RectTransform;

    private void Awake()
    {
        RectTransform.anchoredPosition = new Vector2(0, 0);
    }

    private void Update()
    {
    }

    public void Show(string Tag)
    {
        gameObject.SetActive(true);

        Main.main.player.SaveData.GetGoalSave(Tag).Completed = true;
        Main.main.SetBlockedUiTickCount(7);

        Check.transform.localScale = Vector3.zero;
        labelGoal.text = LocalizationManager.GetTermTranslation(Tag);

        RectTransform.DOAnchorPosY(-104, 2f).SetEase(Ease.OutBack);
        Check.transform.DOScale(1.0f, 2f).SetEase(Ease.OutBounce).SetDelay(2);
        RectTransform.DOAnchorPosY(0, 2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            gameObject.SetActive(false);

        }).SetDelay(5);

        Main.main.Save();
    }

    private void OnEnable()
    {
        Village.instance.HidebtPlay();
    }

    private void OnDisable()
    {
        Village.instance.ShowbtPlay();
    }
}
