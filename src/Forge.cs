/*
 * Drives a blacksmith's background animation loop. While the object is enabled, one coroutine
 * alternates two phases. In the work phase it picks a random action every tenth of a second for a
 * random time. In the idle phase it picks a random idle pose the same way, and it triggers the
 * forge animator between phases. A click makes the blacksmith wave and cuts the work phase short.
 * Animation events hide the blacksmith, then fade a child mesh in.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Forge : MonoBehaviour
{
    #region "Editor"

    [Header("Editor")]
    public GameObject Blacksmith;
    public Animator ForgeAnimator;
    public Animator BlackSmith;

    #endregion

    #region "Runtime"

    [Header("Runtime")]
    public float Working;
    public float Idle;

    private Coroutine _animation;

    #endregion

    #region "MonoBehaviou"

    public void OnEnable()
    {
        // Kept so OnDisable can stop the loop; each re-enable starts a fresh loop from the work
        // phase.
        _animation = StartCoroutine(AnimateBlackSmith());
        var renderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var renderer in renderers)
        {
            // Every child skinned mesh is put on the "Village3D" sorting layer each time the
            // object is enabled.
            renderer.sortingLayerName = "Village3D";
        }
    }

    public void OnDisable()
    {
        if (_animation != null)
            StopCoroutine(_animation);
    }

    public IEnumerator AnimateBlackSmith()
    {
        while (true)
        {
            // The int overload gives 5 to 19; each tick takes 0.1 off, so a draw of 5 lasts about
            // 50 ticks, roughly 5 seconds.
            Working = Random.Range(5, 20);
            BlackSmith.SetInteger("Idle", -1);
            while (Working > 0)
            {
                Working -= 0.1f;
                BlackSmith.SetInteger("Action", Random.Range(1, 6));
                yield return new WaitForSeconds(.1f);
            }

            Idle = Random.Range(5, 20);
            ForgeAnimator.SetTrigger("Idle");
            // Runs until Idle drops to zero or below; Action is held at -1 each tick so no work
            // action shows while idling.
            while (Idle > 0)
            {
                BlackSmith.SetInteger("Action", -1);
                Idle -= 0.1f;
                BlackSmith.SetInteger("Idle", Random.Range(1, 3));
                yield return new WaitForSeconds(.1f);
            }

            ForgeAnimator.SetTrigger("Work");
        }
    }

    public void OnMouseDown()
    {
        if (Dialogs.HasModals)
            return;
        BlackSmith.SetTrigger("Bye");
        // Zeroing Working ends the inner work loop at its next check; during the idle phase it has
        // no effect, since Working is redrawn later.
        Working = 0;
    }

    #endregion

    #region "Animation Events"

    public void BeforeFadeIn()
    {
        Blacksmith.gameObject.SetActive(false);
    }

    public void FadeIn()
    {
        Blacksmith.GetComponent<AnimationUtils>().RandomInvisible = false;
        Blacksmith.gameObject.SetActive(true);
        // The tween below takes this alpha from 0 up to 1 over 5 seconds. Its getter and setter
        // look up the first child skinned mesh again on every step.
        GetComponentInChildren<SkinnedMeshRenderer>().material.color = new Color(1, 1, 1, 0);
        DOTween.ToAlpha(
            () => GetComponentInChildren<SkinnedMeshRenderer>().material.color,
            x => GetComponentInChildren<SkinnedMeshRenderer>().material.color = x, 1f, 5);
    }

    #endregion
}
