/*
 * Fades a SpriteRenderer's alpha between 0 and the alpha it had at Awake, over FadeTime seconds.
 * FadeIn and FadeOut activate the object and set status (1 in, 2 out). Update lerps the alpha and
 * keeps Main.main's UI block refreshed while fading. When a fade ends, Update clears the block and
 * runs the one-shot callback, and a fade out then deactivates the object. Enabled instances
 * register in a static list, so FadeOutAll reaches every active one.
 */
using UnityEngine;

public class SpriteFadeInOut : MonoBehaviour {
    public static System.Collections.Generic.List<SpriteFadeInOut> SpriteListFadeInOut = new System.Collections.Generic.List<SpriteFadeInOut>();
    public float FadeTime = 1;
    float FadeTickCount;
    System.Action OnFadeIn, OnFadeOut;
    public SpriteRenderer _spriteNative;
    int status;
    public float MaxAlpha;
    private void Awake()
    {
        _spriteNative = gameObject.GetComponent<SpriteRenderer>();
        // The alpha set in the editor becomes the fade target, and the sprite starts invisible
        // until FadeIn.
        MaxAlpha = _spriteNative.color.a;
        _spriteNative.color = new Color(_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, 0);
    }
    void Start () {
		
	}
    private void OnEnable()
    {
        SpriteListFadeInOut.Add(this);
    }
    private void OnDisable()
    {
        SpriteListFadeInOut.Remove(this);
    }
    // Update is called once per frame
    void Update ()
    {
		if(status != 0)
        {
            if (Main.main)
            {
                // Refreshed every frame during a fade and set to 0 when the fade finishes.
                Main.main.SetBlockedUiTickCount(1.0f);
            }
            FadeTickCount += Time.deltaTime;
            // Clamping keeps the lerp fraction at most 1; for example, with FadeTime 1 a tick of
            // 1.02 becomes 1 and the alpha lands exactly on MaxAlpha.
            if (FadeTickCount > FadeTime)
            {
                FadeTickCount = FadeTime;
            }
            if(status == 1)
            {
                if (_spriteNative)
                {
                    _spriteNative.color = new Color(_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, Mathf.Lerp(0, MaxAlpha, FadeTickCount / FadeTime));
                }
                if (FadeTickCount >= FadeTime)
                {
                    status = 0;
                    if (Main.main)
                    {
                        Main.main.BlockedUITickCount = 0;
                    }
                    if (OnFadeIn != null)
                    {
                        // Callbacks are cleared before running, so a later plain FadeIn does not
                        // repeat them and a fade that the callback starts keeps its own.
                        System.Action onFadeIn = OnFadeIn;
                        OnFadeIn = null;
                        onFadeIn();
                    }
                }
            }
            if (status == 2)
            {
                if (_spriteNative)
                {
                    _spriteNative.color = new Color(_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, Mathf.Lerp(MaxAlpha, 0, FadeTickCount / FadeTime));
                }
                if (FadeTickCount >= FadeTime)
                {
                    status = 0;
                    if (Main.main)
                    {
                        Main.main.BlockedUITickCount = 0;
                    }
                    if (OnFadeOut != null)
                    {
                        System.Action onFadeOut = OnFadeOut;
                        OnFadeOut = null;
                        onFadeOut();
                    }
                    // Deactivation runs OnDisable, which removes this instance from the static
                    // list; a fade that the callback started keeps the object active.
                    if (status == 0)
                        this.gameObject.SetActive(false);
                }
            }
           
            

        }
    }
    public void FadeIn()
    {
        this.gameObject.SetActive(true);
        if (_spriteNative)
        {
            _spriteNative.color = new Color(_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, 0);
        }
        FadeTickCount = 0;
        status = 1;
    }
    public void FadeOut()
    {
        this.gameObject.SetActive(true);
        if (_spriteNative)
        {
            _spriteNative.color = new Color(_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, MaxAlpha);
        }
        FadeTickCount = 0;
        status = 2;
    }
    public static void FadeOutAll()
    {
        // FadeOut leaves the list unchanged because the object is already active, and removal only
        // happens later in Update, so this loop is not disturbed.
        foreach(SpriteFadeInOut spriteFadeInOut in SpriteListFadeInOut)
        {
            spriteFadeInOut.FadeOut();
        }
    }
    public void FadeIn(System.Action onComplete)
    {
        // The callback is stored before the fade starts and replaces any pending one.
        OnFadeIn = onComplete;
        FadeIn();
    }
    public void FadeOut(System.Action onComplete)
    {
        OnFadeOut = onComplete;
        FadeOut();
    }
}
