/*
 * Runs a lumberjack's background cycle as one coroutine. He idles for a random 20 to 49 seconds,
 * then walks for 14 seconds while the sawmill saws. He then saws for 7 seconds, with particles,
 * and a saw sound starts one second in. Finally he walks for 10 seconds before the cycle repeats.
 * Clicks make him wave unless he is sawing or a modal dialog is open. Animation events hide the
 * lumberjack, then fade a child mesh in.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Sawmill : MonoBehaviour
{
    #region "Editor"

    [Header("Editor")]
    public GameObject LumberJack;
    public ParticleSystem ParticleSystem;
    public Animator SawmilAnimator;
    public Animator LumberJackAnimator;

    #endregion

    #region "Runtime"

    [Header("Runtime")]
    public float Working;
    public float Idle;

    private Coroutine _animation;

    #endregion

    #region "MonoBehaviour"

    public void OnEnable()
    {
        _animation = StartCoroutine(AnimateLumberJack());
    }

    public void OnDisable()
    {
        if (_animation != null)
            StopCoroutine(_animation);
    }

    public IEnumerator AnimateLumberJack()
    {
        while (true)
        {
            // Both bools are cleared at the start of every cycle, so the animator always begins
            // from plain idle whatever state a stop left it in.
            LumberJackAnimator.SetTrigger("Idle");
            LumberJackAnimator.SetBool("Walking", false);
            LumberJackAnimator.SetBool("Sawing", false);
            Idle = Random.Range(20, 50);
            yield return new WaitForSeconds(Idle);
            SawmilAnimator.SetTrigger("Saw");
            LumberJackAnimator.SetBool("Walking", true);
            yield return new WaitForSeconds(14);
            LumberJackAnimator.SetBool("Walking", false);
            LumberJackAnimator.SetBool("Sawing", true);
            ParticleSystem.Play();
            // The sawing time is split in two: a 1 second wait, then the sound, then Working - 1 =
            // 6 seconds, for 7 seconds in all.
            Working = 7;
            yield return new WaitForSeconds(1);
            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_saw");
            yield return new WaitForSeconds(Working - 1);
            ParticleSystem.Stop();
            LumberJackAnimator.SetBool("Walking", true);
            LumberJackAnimator.SetBool("Sawing", false);
            SawmilAnimator.SetTrigger("Idle");
            yield return new WaitForSeconds(10);
        }
    }

    public void OnMouseDown()
    {
        // The Sawing bool doubles as a guard, so no wave can interrupt the sawing stretch.
        if (LumberJackAnimator.GetBool("Sawing"))
            return;
        if (Dialogs.HasModals)
            return;
        LumberJackAnimator.SetTrigger("Bye");
    }

    #endregion

    #region "Animation Events"

    public void BeforeFadeIn()
    {
        LumberJack.gameObject.SetActive(false);
    }

    public void FadeIn()
    {
        LumberJack.GetComponent<AnimationUtils>().RandomInvisible = false;
        LumberJack.gameObject.SetActive(true);
        // Starts fully transparent; the tween raises alpha to 1 over 5 seconds, looking up the
        // renderer again each step.
        GetComponentInChildren<SkinnedMeshRenderer>().material.color = new Color(1, 1, 1, 0);
        DOTween.ToAlpha(
            () => GetComponentInChildren<SkinnedMeshRenderer>().material.color,
            x => GetComponentInChildren<SkinnedMeshRenderer>().material.color = x, 1f, 5);
    }

    #endregion
}
