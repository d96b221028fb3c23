/*
 * Pops an objective icon and its count into view by scaling it from zero to full size after a
 * delay. Hide collapses the scale to zero but leaves the object active, so a later Show only needs
 * to restart the tween.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TMPro;
using Random = UnityEngine.Random;
using Image = UnityEngine.UI.Image;
using UnityEngine.UI;
public class ObjectiveCompleted : MonoBehaviour
{

    public Image spriteObjective;
    public TextMeshProUGUI labelQtde;

    public int Total;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show(Sprite _sprite, float _delay, int _total, int _gold, string Name = "")
    {

        spriteObjective.sprite = _sprite;
        // Starting from zero scale before activation keeps the icon from flashing at full size
        // before the delayed tween starts.
        gameObject.transform.localScale = new Vector3(0, 0, 1);
        gameObject.SetActive(true);

        transform.DOScale(Vector3.one, 0.2f).SetDelay(_delay).SetEase(Ease.InOutBack);

        Total = _total;
        // A total of 3 gives the text " x3".
        labelQtde.text = " x" + Total;
    }

    public void Hide()
    {
        transform.DOKill();
        gameObject.transform.localScale = new Vector3(0, 0, 1);
    }

}
