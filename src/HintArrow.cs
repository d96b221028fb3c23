/*
 * Shows one shared hint arrow that bobs in a given direction, fades in while TickCount is under
 * five seconds, then fades out, deactivates itself and kills its tweens. Show resets the fade and
 * starts the bobbing, Hide stops it at once, and Awake stores the latest instance in a static
 * field for callers.
 */
using UnityEngine;
using DG.Tweening;

public class HintArrow : MonoBehaviour
{
    public SpriteRenderer Arrow;
    public SpriteRenderer Glow;

    public HintArrowDirection Direction;
    public float TickCount;

    public static HintArrow instance;

    private void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {

        // Alpha rises by deltaTime per frame while TickCount is under 5 and falls afterwards, so a
        // full fade in or out takes about one second.
        Arrow.color = TickCount < 5 ? new Color(1,1,1,Mathf.Clamp(Arrow.color.a+Time.deltaTime,0,1)) : new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a - Time.deltaTime, 0, 1));
        // Glow follows the arrow at a low fixed strength: full arrow alpha gives a glow alpha of
        // 35 out of 255.
        Glow.color = new Color32(255,255,255, (byte)Mathf.RoundToInt(35*Arrow.color.a));
        if (TickCount > 5 && Arrow.color.a == 0)
        {
            gameObject.SetActive(false);

            DOTween.Kill(transform);
        }

        TickCount += Time.deltaTime;

    }

    public void Show(HintArrowDirection _dir,Vector3 _position)
    {
        Direction = _dir;
        gameObject.transform.position = _position;
        gameObject.SetActive(true);
        Arrow.color = new Color(1, 1, 1, 0);
        TickCount = 0;

        DOTween.Kill(transform);

        switch (_dir)
        {
            case HintArrowDirection.Left:
                gameObject.transform.localEulerAngles = new Vector3(0, 0,180);
                // Each direction bobs 50 units relative to the current position, 1 s per leg, for
                // 10 yoyo legs.
                transform.DOLocalMoveX(-50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;
            case HintArrowDirection.Right:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                transform.DOLocalMoveX(50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;
            case HintArrowDirection.Up:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
                transform.DOLocalMoveY(50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;
            case HintArrowDirection.Down:
                transform.DOLocalMoveY(-50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 270);
                break;


        }

        // Runs one Update immediately so Arrow and Glow take the reset colours this frame.
        Update();
    }

    public void Hide()
    {
        DOTween.Kill(transform);
        gameObject.SetActive(false);
    }

}
