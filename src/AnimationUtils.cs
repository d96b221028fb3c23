/*
 * Adds randomness to animated objects and offers small public hooks. On enable, RandomInvisible
 * hides the object half the time, or always when RequiresGameObject is inactive. The animator gets
 * a random "Random" integer, which Update rerolls about once per second, and a PlayableDirector
 * starts at a random point in its duration. PlaySound obeys the static CanPlaySound switch shared
 * by every instance.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.Playables;

public class AnimationUtils : MonoBehaviour
{
    public static bool CanPlaySound = true;
    public Animation Animation;
    [Header("Random Invisible")]
    public bool RandomInvisible;
    public GameObject RequiresGameObject;
    [Header("AnimatorRandomTime")]
    public Animator AnimatorRandomTime;
    [Header("Playable Director Random Time")]
    public PlayableDirector PlayableDirectorRandomTime;
    [Header("Runtime")]
    float TickCount;
    void OnEnable()
    {
        if (RandomInvisible)
        {
            // Random.Range(0, 100) yields 0 to 99, so values 0 to 49 give a 50 percent chance.
            if (Random.Range(0, 100) < 50 || RequiresGameObject != null && !RequiresGameObject.gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
        if (AnimatorRandomTime)
        {
            // The integer Random.Range excludes its max, so the value is 0 to 10.
            AnimatorRandomTime.SetInteger("Random", Random.Range(0, 11));
        }
        if (PlayableDirectorRandomTime)
        {
            PlayableDirectorRandomTime.time = Random.Range(0, (float)PlayableDirectorRandomTime.duration);
        }
    }
    void Update()
    {
        TickCount += Time.deltaTime;
        if(TickCount > 1)
        {
            TickCount = 0;
            if (AnimatorRandomTime)
            {
                AnimatorRandomTime.SetInteger("Random", Random.Range(0, 11));
            }
        }
    }
    public void PlaySound(string Sound)
    {
        if (CanPlaySound)
        {
            MasterAudio.PlaySound(Sound);
        }
    }
    public void ChangeAnimation(string name)
    {
        if (Animation)
        {
            Animation.CrossFade(name, 1f);
        }
    }
    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
