/*
 * Shows a "+N" label that rises over a particle effect and returns itself to the board pool when
 * both are finished. OnSpawned resets the label position and the timer for reuse. Update despawns
 * only after 3 seconds have passed and no particles are left, which matches the 3-second rise of
 * the label.
 */
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;

public class Gold : MonoBehaviour
{

    public TextMeshPro Score;
    public float TickTime;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void OnSpawned()
    {
        Score.transform.localPosition = Vector3.zero;
        TickTime = 0;
    }

    public void Animate(int Value)
    {
        this.Score.text = "+" + Value;
        // Starts flat at zero width and height so that the OutBack scale tween pops the label in.
        this.Score.transform.localScale = new Vector3(0, 0, 1);
        this.Score.transform.DOLocalMoveY(100, 3);
        this.Score.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);
        this.Score.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(2.5f);
    }

    // Update is called once per frame
    void Update()
    {
        TickTime += Time.deltaTime;
        // Both conditions must hold, so long-lived particles keep the object alive past 3 s.
        if (this.GetComponent<ParticleSystem>().particleCount <= 0 && TickTime >= 3f)
        {
            PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(this.transform);
        }
    }
}
