/*
 * Pulses a token's visual while it is selected. Setting Active to true starts an endless yoyo
 * squash of ObjectToScale. Setting it to false completes that tween and eases the scale back to
 * one over 0.2 s. Only a change of value acts, so setting the same value again does nothing.
 */
using UnityEngine;
using DG.Tweening;

public class TokenSelecionadoEffect : MonoBehaviour
{

    private bool _active;
    public bool Active
    {
        get
        {
            return _active;
        }
        set {
            if (!value && _active) {
                // Kill(true) completes the looping tween before the 0.2 s tween back to full size
                // starts.
                SelectedEffect.Kill(true);
                ObjectToScale.transform.DOScale(Vector3.one, 0.2f);
            }
            if(!_active && value)
            {
                SelectedEffect = ObjectToScale.transform.DOScale(new Vector3(0.95f, 0.85f, 1), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            }
            _active = value;
        }
    }

    public Token Token;
    public GameObject ObjectToScale;

    DG.Tweening.Tweener SelectedEffect;

    void Awake()
    {
        this.Token = this.gameObject.GetComponent<Token>();
        
    }
}
