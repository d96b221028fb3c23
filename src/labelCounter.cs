/*
 * Writes a number into a TextMeshPro label, counting smoothly from the old value to the new one.
 * The first value assigned appears at once, and every later change tweens over one second.
 */
using DG.Tweening;
using UnityEngine;

public class labelCounter : MonoBehaviour
{
    bool Started;
    public string StringFormat;
    float _oldvalue;
    float _value;
    Tweener counting;
    public TMPro.TextMeshPro label;

    public float Value
    {
        set
        {
            _oldvalue = _value;
            _value = value;
            
            // The first assignment has no earlier value to count from, so it is written directly.
            if (!Started)
            {
                Started = true;
                updatelabel(_value);

            }
            else if (_oldvalue != _value)
            {
                // The tween counts from the old value to the new one, and each step is written
                // into _value and shown in the label. A count still running is stopped first, so
                // only one tween writes the label.
                if (counting != null) counting.Kill();
                counting = DOTween.To(()=> 
                    { return _oldvalue; }, 
                    x => { _value = x; 
                        updatelabel(_value);
                    }, 
                    _value, 1f);
            }
        }
    }

    void updatelabel(float _value)
    {
        // Without a format string the value is rounded up to a whole number, so 2.3 shows as "3".
        if (StringFormat != "")
            label.text = string.Format(StringFormat, _value);
        else
            label.text = Mathf.CeilToInt(_value).ToString();
    }


    void Start()
    {
      
    }

    void Update()
    {
        
    }
   
}
