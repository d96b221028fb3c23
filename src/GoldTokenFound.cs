/*
 * Tosses a gold or metal token sprite with random sideways drift and spin, fades it out over five
 * seconds and then despawns it. Animate must be called after spawning: it caches the
 * SpriteRenderer that Update uses, resets the motion state and picks the random drift, spin and
 * height limit. Update moves the sprite by the current VerticalSpeed and Drift, then adjusts
 * VerticalSpeed, and sets PullDown once the sprite passes YMax.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class GoldTokenFound : MonoBehaviour
{
    private float VerticalSpeed;
    public LevelObjective Destino;
    public float Lerp;
    public Vector3 OriginalPosition;
    private bool PullDown;
    private float Drift;
    private float XRot;
    private float YRot;
    private SpriteRenderer sprite;
    private float YMax;

    public Sprite Gold;
    public Sprite Metal;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp rises by 0.2 per second, so the fade ends and Completed is called after 5 s.
        Lerp += Time.deltaTime * 0.2f;
        sprite.color = Color.Lerp(Color.white, new Color32(255, 255, 255, 0), Lerp);
        if (Lerp >= 1)
        {
            Completed();
        }
        this.transform.position = new Vector3(this.transform.position.x + (Drift * Time.deltaTime * 5), this.transform.position.y + (VerticalSpeed * Time.deltaTime), this.transform.position.z);
        this.transform.Rotate(XRot * Time.deltaTime, YRot *  Time.deltaTime, 0);
        if (!PullDown)
        {
            // Until PullDown is set, the net change per second is 2200 - 2720 = -520; after it is
            // set, the change is -2720.
            VerticalSpeed += (550 * Time.deltaTime)*4;
        }
        if(transform.position.y > YMax)
        {
            PullDown = true;
        }
        VerticalSpeed -= (680 * Time.deltaTime)*4;
    }
    public void Awake()
    {

    }
    public void Animate(bool _metal)
    {
        OriginalPosition = gameObject.transform.position;
        sprite = gameObject.GetComponent<SpriteRenderer>();
        sprite.sprite = _metal ? Metal : Gold;
        gameObject.transform.localScale = Vector3.one;
        Lerp = 0;
        // The int overload of Range excludes the maximum, so drift is -40 to 39, applied at 5
        // times per second.
        Drift = UnityEngine.Random.Range(-40, 40);
        XRot = UnityEngine.Random.Range(-150, 150);
        YRot = UnityEngine.Random.Range(-150, 150);
        PullDown = false;
        // YMax lies 50 to 149 units above the start.
        YMax = transform.position.y + UnityEngine.Random.Range(50,150);
        VerticalSpeed = 0;
        // Calls Update once at once, so the first colour and position are applied in the same
        // frame.
        this.Update();       
    }
    private void Completed()
    {
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }
}
