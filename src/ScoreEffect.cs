/*
 * Spawns a floating "+N" score label, adds the same amount to the saved score and to the board
 * statistics, and despawns after the label drifts down. Spawn is the entry point and sets layers
 * and sorting. Animate runs the tweens, and the completion of the move calls Some to return the
 * label to the pool. The multiplier label is shown only when the multiplier is above 1.
 */
using TMPro;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class ScoreEffect : MonoBehaviour
{

    public TextMeshPro label;
    public TextMeshPro labelMultiplier;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnSpawned()
    {
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1f);
    }

    /// <summary>
    /// e.g. a score of 100 with Multiplier 2 shows "+200" and "x 2", and adds 200 to both the save
    /// and the statistics.
    /// </summary>
    static public void Spawn(float _score, Vector3 _position, float Multiplier = 1, bool OnBoard = true)
    {
        Transform effect = PoolManager.Pools["BoardItems"].Spawn("prefab_score", _position, Quaternion.identity);
        ScoreEffect ScoreEffect = effect.GetComponent<ScoreEffect>();
        ScoreEffect.Animate((int)_score, Multiplier);
        // Sorting order 10 draws the labels above renderers with a lower order on the same layer.
        ScoreEffect.label.gameObject.GetComponent<Renderer>().sortingOrder = 10;
        Main.main.player.SaveData.Score += (int)(_score * Multiplier);
        Board.board.Statistics.Score += (int)(_score * Multiplier);
        ScoreEffect.labelMultiplier.text = "x "+Multiplier.ToString();
        ScoreEffect.labelMultiplier.gameObject.GetComponent<Renderer>().sortingOrder = 10;
        ScoreEffect.labelMultiplier.gameObject.SetActive(Multiplier > 1);
        // OnBoard true puts the effect on the "Board" layer and false puts it on "UIGlobal". The
        // loop applies the same layer to every RectTransform under the object, so all parts draw
        // on one layer.
        ScoreEffect.gameObject.layer = OnBoard?LayerMask.NameToLayer("Board"):LayerMask.NameToLayer("UIGlobal");
        foreach (RectTransform RT in ScoreEffect.gameObject.GetComponentsInChildren<RectTransform>())
        {
            RT.gameObject.layer = OnBoard ? LayerMask.NameToLayer("Board") : LayerMask.NameToLayer("UIGlobal");
        }
    }

    void Animate(float score, float BonusMultiplier)
    {
        
        this.label.text = "+" + (score*BonusMultiplier);
        this.label.transform.localScale = new Vector3(0,0,1);        
        // Reset to full alpha because the previous use faded the label to 0.
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1f);
        if(BonusMultiplier > 1f)
        {
            labelMultiplier.color = new Color(labelMultiplier.color.r, labelMultiplier.color.g, labelMultiplier.color.b, 1f);
            // The fade starts at 0.7 s and ends at 1.5 s, well before the 2 s move completes and
            // despawns.
            DOTween.ToAlpha(() => { return labelMultiplier.color; }, (Color x) => { labelMultiplier.color = x; }, 0, 0.8f).SetDelay(0.7f);
        }
        // SetRelative moves the label 50 units down from where it is.
        this.transform.DOLocalMoveY(-50, 2f).SetRelative().OnComplete(() => Some());
        this.label.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);
        DOTween.ToAlpha(() => { return label.color; }, (Color x) => { label.color = x; }, 0, 0.8f).SetDelay(0.7f);
    }

    void Some()
    {
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }
}
