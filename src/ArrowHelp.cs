/*
 * Shows a help arrow that fades in at a given spot and then bobs back and forth along an offset
 * until it is hidden. It works with either a UI Image or a SpriteRenderer, whichever is on the
 * object. The Show overloads set the position and hide the graphic, OnEnable fades it in, and
 * MoveOffSet then starts the endless bobbing tween stored in Arrow.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArrowHelp : MonoBehaviour
{
    /// <summary>
    /// Offset is a relative anchor move; with (0, 20) the arrow travels 20 units up and back in a
    /// loop.
    /// </summary>
    [Header("Editor")] public Vector2 Offset;
    public Vector3 Pos;
    public Image Image;
    public SpriteRenderer SpriteRenderer;

    [Header("Runtime")] public bool UpdatePosition = true;
    public Tweener Arrow;

    private void Awake()
    {
        Image = GetComponent<Image>();
        SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void OnDisable()
    {
        // The looping tween would keep running while the object is inactive, so it is killed here.
        Arrow.Kill(false);
    }

    private void Update()
    {
    }

    public void Show(Vector3 pos, Vector2 offSet, Vector3 rotation)
    {
        UpdatePosition = true;
        gameObject.SetActive(true);
        // Kills any earlier bobbing first, so that two loops never stack on the same
        // RectTransform.
        Arrow.Kill(false);

        Offset = offSet;
        Pos = pos;
        transform.localEulerAngles = rotation;
        transform.localScale = Vector3.one * 0.7f;
        transform.position = Pos;
        Show();
    }

    public void Show(float Delay = 0)
    {
        if (Delay > 0)
            DOVirtual.DelayedCall(Delay, () => { ShowNow(); });
        else
            ShowNow();
    }

    private void ShowNow()
    {
        // Clearing this flag stops OnEnable from resetting the position again after the explicit
        // Show call.
        UpdatePosition = false;
        // An arrow already active gets no OnEnable from SetActive, so OnEnable's fade-in runs here,
        // from the zero alpha set below.
        if (gameObject.activeSelf)
            OnEnable();
        gameObject.SetActive(true);
        if (Image)
        {
            // Zero alpha is the starting point for the fade-in that OnEnable begins.
            Image.color = new Color(1f, 1f, 1f, 0f);
        }

        if (SpriteRenderer)
        {
            SpriteRenderer.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    public void OnEnable()
    {
        if (UpdatePosition)
        {
            transform.position = Pos;
        }

        // The bobbing and a fade still running (an earlier fade-in, or a fade-out that would
        // deactivate the arrow) are stopped first, so one fade-in starts one bobbing loop.
        Arrow.Kill(false);
        if (Image)
        {
            // The bobbing only starts once the 0.5-second fade has finished, through MoveOffSet.
            Image.DOKill();
            Image.DOFade(1f, 0.5f).OnComplete(MoveOffSet);
        }

        if (SpriteRenderer)
        {
            SpriteRenderer.DOKill();
            SpriteRenderer.DOFade(1f, 0.5f).OnComplete(MoveOffSet);
        }
    }

    public void MoveOffSet()
    {
        // SetLoops(-1) with Yoyo repeats forever, and each leg lasts 1 second with ease in and
        // out.
        Arrow = GetComponent<RectTransform>().DOAnchorPos(Offset, 1f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    public void Hide()
    {
        // The Image or the SpriteRenderer, whichever the arrow has, fades out here, and the object
        // is deactivated once that 0.5-second fade completes.
        if (gameObject.activeSelf)
        {
            if (Image)
                Image.DOFade(0f, 0.5f).OnComplete(() => { 
                    gameObject.SetActive(false);
            
                });
            if (SpriteRenderer)
                SpriteRenderer.DOFade(0f, 0.5f).OnComplete(() => { gameObject.SetActive(false); });
        }
    }
}
