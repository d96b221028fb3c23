/*
 * One goal counter in the objectives panel, bound by a Set overload either to a board objective or
 * to a level item. FixedUpdate eases the shown Value toward the remaining count and, when it
 * reaches zero, swaps the number for a completed mark with a sound, a pulse and, for board
 * objectives, a score effect.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;

public class LevelObjective : MonoBehaviour, IPointerDownHandler
{

    [Header("Config")]
    public Image ObjectiveSprite;
    public TextMeshProUGUI label;
    public GameObject Completed;
    public CanvasGroup Help;
    public TextMeshProUGUI HelpText;



    [Header("RunTime")]
    public BoardObjective Objective;
    public BoardLevelItem ObjectiveItem;
    public float Value;
    public ObjectiveType ObjectiveType;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Remaining is target minus completed; Value moves toward it at 20 units per second without
    /// overshooting. E.g. Value 10, remaining 7, step 0.02 s: 0.4 per step, reaching 7 after eight
    /// steps.
    /// </summary>
    void FixedUpdate()
    {
        int Remaining;
        
            if (ObjectiveType == ObjectiveType.Objetive)
            {
                Remaining = Objective.Qtde - Objective.QtdeCompleted;
            }
            else
            {
                Remaining = ObjectiveItem.Qtde- ObjectiveItem.QtdeCompleted;
            }


        if (Value > Remaining)
        {
            Value = Mathf.Clamp(Value - (Time.fixedDeltaTime * 20), Remaining, Value);
        }

        if (Value < Remaining)
        {
            Value = Mathf.Clamp(Value + (Time.fixedDeltaTime * 20), Value, Remaining);
        }

        if (Value < 0)
        {
            Value = 0;
        }

        if (Value <= 0)
        {
            label.gameObject.SetActive(false);

            // Checked before Completed is activated, so the effects play once each time zero is
            // reached; if the count rises again the mark is hidden and they can replay.
            if (!Completed.gameObject.activeSelf)
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_task_completed");
                ObjectiveSprite.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetLoops(6, LoopType.Yoyo).SetEase(Ease.OutBack);

                if (ObjectiveType == ObjectiveType.Objetive)
                {
                    ScoreEffect.Spawn(5000, transform.position, 1f);
                }

            }

            Completed.gameObject.SetActive(true);

        }
        else
        {
            label.gameObject.SetActive(true);
            Completed.gameObject.SetActive(false);
        }

        label.SetText("{0}", (int)Value);
    }

    public void Set(string spriteId,BoardObjective _objective)
    {
        // The gold-tile objective always uses the golden_tile sprite, which OnPointerDown later
        // matches by name.
        Sprite sprite = Board.board.getTokenSprite(_objective == Board.board.Objectives.GoldTile ? "golden_tile" : spriteId);
        Objective = _objective;
        _objective.LevelObjective = this;
        ObjectiveSprite.sprite = sprite;
        Value = Objective.Qtde - Objective.QtdeCompleted;
        ObjectiveType = ObjectiveType.Objetive;
        label.SetText("{0}", (int)Value);
    }

    public void Set(Sprite sprite, BoardLevelItem boardLevelItem)
    {

        ObjectiveSprite.gameObject.SetActive(true);

        ObjectiveItem = boardLevelItem;
        boardLevelItem.LevelObjective = this;
        ObjectiveSprite.sprite = sprite;
        // No label text is set here; the next FixedUpdate sets it.
        Value = ObjectiveItem.Qtde - ObjectiveItem.QtdeCompleted;
        
        ObjectiveType = ObjectiveType.LevelItem;
    }

    public void Glow()
    {
        // Skipped while this transform is tweening so pulses do not stack; two yoyo loops return
        // to the starting scale.
        if(!DOTween.IsTweening(transform))
        transform.DOScale(new Vector3(1.1f,1.1f,1.1f), 0.3f).SetEase(Ease.InOutBounce).SetLoops(2, LoopType.Yoyo);

    }

    public void OnPointerDown(PointerEventData eventData)
    {

        if (ObjectiveSprite.sprite.name == "golden_tile")
        {
            Board.board.GlowGoldenTile();
        }
    }
}
