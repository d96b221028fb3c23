/*
 * Idles a wizard in a loop started on enable. After a random wait of 20 to 29 seconds it waits for
 * MagicCompleted, fires the castle-turn and walk triggers, and then waits until CompletedWalking
 * clears Walking before looping. WizardMagic sets MagicCompleted, so a walk never begins while
 * magic is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Wizard : MonoBehaviour
{
    public bool MagicCompleted = true;

    public Animator Animator;
    public Animator Animator2;

    public bool Walking;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    Coroutine animating;

    private void OnEnable()
    {
        animating = StartCoroutine(AnimateWizard());
    }

    private void OnDisable()
    {
        StopCoroutine(animating);
    }

    public void CompletedWalking()
    {
        Walking = false;
    }

    public void FadeInWizard()
    {
        gameObject.SetActive(true);
        GetComponentInChildren<SkinnedMeshRenderer>().material.color = new Color(1, 1, 1, 0);

        // Fades the material alpha from 0 to 1 over 5 seconds.
        DOTween.ToAlpha(() => GetComponentInChildren<SkinnedMeshRenderer>().material.color, x => GetComponentInChildren<SkinnedMeshRenderer>().material.color = x, 1, 5f);
    }

    public IEnumerator AnimateWizard()
    {
        while (true)
        {
            Animator2.SetBool("Walking", false);
            yield return new WaitForSeconds(UnityEngine.Random.Range(20, 30));

            // Polled every 3 seconds, so a walk may start up to 3 seconds after the magic ends.
            while (MagicCompleted == false)
            {
                yield return new WaitForSeconds(3);
            }

            Animator.SetTrigger("TurnCastle");
            Animator2.SetTrigger("Walk");
            Animator2.SetBool("Walking", true);
            Walking = true;
            while (Walking)
            {
                yield return null;
            }
        }
    }


}
