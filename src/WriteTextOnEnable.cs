/*
 * Types out the text on this object each time it is enabled: a coroutine hides every character,
 * waits Delay seconds, then tweens the visible count up to the full text length over Duraction
 * seconds at a steady rate.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using DG.Tweening;

public class WriteTextOnEnable : MonoBehaviour
{
    public float Delay;
    public float Duraction = 5f;

    TextMeshProUGUI TextMeshProUGUI;
    TextMeshPro TextMeshPro;

    void Awake()
    {
        TextMeshProUGUI = gameObject.GetComponent<TextMeshProUGUI>();
        TextMeshPro = gameObject.GetComponent<TextMeshPro>();
    }
    private void OnEnable()
    {
        StartCoroutine(AnimateText(Delay));
    }
    IEnumerator AnimateText(float delay)
    {
        if (TextMeshProUGUI)
        {
            TextMeshProUGUI.maxVisibleCharacters = 0;
        }
        if (TextMeshPro)
        {
            TextMeshPro.maxVisibleCharacters = 0;
        }

        yield return new WaitForSeconds(delay);
        // The length is read only after this wait, so text assigned in the same frame the object
        // was enabled is counted in full.
        yield return new WaitForEndOfFrame();

        if (TextMeshProUGUI)
        {
            TextMeshProUGUI.DOMaxVisibleCharacters(TextMeshProUGUI.text.Length, Duraction).SetEase(Ease.Linear);
        }
        if (TextMeshPro)
        {
            TextMeshPro.DOMaxVisibleCharacters(TextMeshPro.text.Length, Duraction).SetEase(Ease.Linear);
        }
    }
}
