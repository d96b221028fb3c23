/*
 * Animates a gold or diamond counter toward the saved total minus the amount still in flight, so
 * rewards reach the counter only when their animation lands. FixedUpdate detects a changed target
 * and calls SetValue, which tweens CurrentValue. The label shows CurrentValue rounded.
 */
using UnityEngine;
using DG.Tweening;

public enum AnimatedValueEnum
{
    Gold, 
    Diamond,
    Score
}

public class AnimatedValue : MonoBehaviour
{
    public TMPro.TextMeshProUGUI label;
    public Ease Easing = Ease.OutSine;
    public float AnimTime = 1f;
    public AnimatedValueEnum ValueType;

    [Header("Runtime")]
    public float Value;
    public float CurrentValue;
    public Tweener AnimationTweener;
    public bool Started;
    // Start is called before the first frame update
    void Start()
    {     
    }

    void FixedUpdate()
    {
        // Example: with gold at 100, a 10-coin bonus makes saved Gold 110 and CoinsAnimating 10,
        // so the target stays 100. When the coin lands the target becomes 110, and the counter
        // tweens up over AnimTime.
        if (ValueType == AnimatedValueEnum.Gold && Mathf.RoundToInt(Value) != Main.main.player.SaveData.Gold - (int)BoardStatistics.CoinsAnimating)
        {
            SetValue(Main.main.player.SaveData.Gold - (int)BoardStatistics.CoinsAnimating);
        }

        if (ValueType == AnimatedValueEnum.Diamond && Mathf.RoundToInt(Value) != Main.main.player.SaveData.Diamonds - (int)DiamondBonus.DiamondsAnimating)
        {
            SetValue(Main.main.player.SaveData.Diamonds - (int)DiamondBonus.DiamondsAnimating);
        }

        label.text = Mathf.RoundToInt(CurrentValue).ToString();
    }

    public void SetValue(float _Value, bool CancelAnimation = false)
    {
        if (CancelAnimation)
        {
            if (AnimationTweener != null)
            {
                AnimationTweener.Kill();
                AnimationTweener = null;
            }

            CurrentValue = _Value;
            Value = _Value;
        }

        // The first value is shown at once instead of counting up from zero.
        if (!Started)
        {
            CurrentValue = _Value;
            Started = true;
        }

        if (Value != _Value)  
        {
            Value = _Value;

            // A running tween is killed so the new one starts from the value currently shown.
            if (AnimationTweener != null)
            {
                AnimationTweener.Kill();
                AnimationTweener = null;
            }

            if (CurrentValue != Value)
                AnimationTweener = DOTween.To(() => CurrentValue, x => CurrentValue = x, Value, AnimTime).SetEase(Easing).OnComplete(() => AnimationTweener = null);       
        }

        label.text = Mathf.RoundToInt(CurrentValue).ToString();
    }
}
