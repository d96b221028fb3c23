/*
 * Blinks a separate eyes object in a loop started on enable: the eyes show for 0.3 seconds and
 * then hide for a random pause. Update forces them hidden whenever the sprite mesh is not fully
 * opaque.
 */
using System;
using Anima2D;
using UnityEngine;
using System.Collections;

public class Eyes : MonoBehaviour
{
    public GameObject EyesObject;
    public float NextBlinkIn;

    public SpriteMeshInstance SpriteMeshInstance;
    Coroutine blinking;

    public void OnEnable()
    {
        blinking = StartCoroutine(BlinkEyes());
    }

    public void OnDisable()
    {
        StopCoroutine(blinking);
    }

    void Update()
    {
        if (SpriteMeshInstance.color.a < 1)
            EyesObject.gameObject.SetActive(false);
    }

    public IEnumerator BlinkEyes()
    {
        while (true)
        {
            EyesObject.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            EyesObject.gameObject.SetActive(false);
            // Integer Random.Range excludes its maximum, so pauses are whole seconds from 2 to 6.
            NextBlinkIn = UnityEngine.Random.Range(2, 7);
            yield return new WaitForSeconds(NextBlinkIn);
        }
    }
}
