/*
 * Pulses the scale between MinValue and MaxValue at Speed units per second on the enabled axes;
 * disabled axes stay at 1. UpDown holds the direction (0 grows, anything else shrinks) and flips
 * when the value passes a bound, where it is clamped. SetStartScale sets the start: MinValue when
 * PadraoMin is set, otherwise MaxValue.
 */
using UnityEngine;

public class ScaleUpDown : MonoBehaviour
{
    [Header("Config")]
    public float MinValue = 0.9f;
    public float MaxValue = 1.0f;
    public float Speed = 1.0f;
    public bool ScaleX = true;
    public bool ScaleY = true;
    public bool ScaleZ = true;
    public bool PadraoMin;
    [Header("Runtime")]
    public bool Active = true;
    private int UpDown;
    public Vector3 Scale;
    public float ScaleAnim;
    private void Awake()
    {
        SetStartScale();
    }
    void Update()
    {
        // While Active is false, the value is reset to the start before each step, so the scale
        // stays within one frame's change of it.
        if (!Active)
        {
            SetStartScale();
        }
        if (UpDown == 0)
        {
            ScaleAnim += Time.deltaTime * Speed;
            Scale = new Vector3((ScaleX? ScaleAnim : 1), (ScaleY ? ScaleAnim : 1), (ScaleZ ? ScaleAnim : 1));
            if (ScaleAnim > MaxValue)
            {
                ScaleAnim = MaxValue;
                Scale = new Vector3((ScaleX ? ScaleAnim : 1), (ScaleY ? ScaleAnim : 1), (ScaleZ ? ScaleAnim : 1));
                UpDown = 1;
            }
        }
        else
        {
            ScaleAnim -= Time.deltaTime * Speed;
            Scale = new Vector3((ScaleX ? ScaleAnim : 1), (ScaleY ? ScaleAnim : 1), (ScaleZ ? ScaleAnim : 1));
            if (ScaleAnim < MinValue)
            {
                ScaleAnim = MinValue;
                Scale = new Vector3((ScaleX ? ScaleAnim : 1), (ScaleY ? ScaleAnim : 1), (ScaleZ ? ScaleAnim : 1));
                UpDown = 0;
            }
        }
        transform.localScale = Scale;
    }
    private void SetStartScale()
    {
        if (PadraoMin)
        {
            Scale = new Vector3((ScaleX ? MinValue : 1), (ScaleY ? MinValue : 1), (ScaleZ ? MinValue : 1));
            ScaleAnim = MinValue;

        }
        else
        {
            Scale = new Vector3((ScaleX ? MaxValue : 1), (ScaleY ? MaxValue : 1), (ScaleZ ? MaxValue : 1));
            ScaleAnim = MaxValue;
        }
    }
}
