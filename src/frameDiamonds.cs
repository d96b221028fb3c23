/*
 * Shows the player's diamond count in a frame that plays a Show animation and later hides itself.
 * HideTickCount works as a countdown in seconds, and when it runs out Hide is called with no
 * delay.
 */
using UnityEngine;

public class frameDiamonds : MonoBehaviour
{
    public AnimatedValue labelDiamonds;
    public RectTransform RectTransform;

    /// <summary>
    /// Resolves to the frame stored on Main.main, not to a field stored in this class.
    /// </summary>
    public static frameDiamonds instance => Main.main.frameDiamonds;
    public Animator Animator;
    public float HideTickCount;

    void Awake()
    {
        RectTransform = gameObject.GetComponent<RectTransform>();
    }

    void Update()
    {
        if (HideTickCount > 0)
        {
            // With HideTickCount set to 2, the frame hides about 2 seconds later; values of 0 or
            // below do nothing.
            HideTickCount -= Time.deltaTime;

            if (HideTickCount < 0f)
            {
                Hide(0);
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        labelDiamonds.SetValue(Main.main.player.SaveData.Diamonds, true);
        Animator.SetTrigger("Show");
    }

    public void Hide(float delay = 1)
    {
        // An inactive frame is left as it is, so no Hide trigger is queued.
        if (gameObject.activeSelf == false)
            return;

        GameUtils.DelayedEvent(this, delay, () =>
        {
            Animator.SetTrigger("Hide");
        });
    }
}
