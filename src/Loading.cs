/*
 * Holds the loading screen's visuals: logo animator, localized label, fill bar, black overlay,
 * sprites and halo particles. LoadingScreen drives all of them through the static instance. The
 * halo's tint alpha follows the canvas group's alpha every frame, so fading the canvas also fades
 * the halo.
 */
using Anima2D;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
	public Animator Animator;	
	public TextMeshProUGUI label;
	public string LoadingText;
	public Image FillBar;
	public CanvasGroup CanvasGroup;
	public Image Black;
	public SpriteMeshInstance SpriteMeshInstance;
	public SpriteRenderer SpriteRenderer;
	public ParticleSystem ParticleHalo;
	public Renderer ParticleHaloRenderer;

    public static Loading instance;
    private void Awake() {
        instance = this;
		// Starts the halo fully transparent before the first Update copies the canvas alpha.
		ParticleHaloRenderer.material.SetColor("_TintColor", new Color(1, 1, 1, 0));
	}

    void Start()
    {
		CanvasGroup.alpha = 0;        
        LoadingText = I2.Loc.LocalizationManager.GetTranslation("loading");
        // Adds "..." unless the translation already contains it.
        label.text = LoadingText.Contains("...") ? LoadingText: LoadingText + "...";
        Main.main.GameCursor.transform.SetAsLastSibling();
    }

	private void OnEnable() {
        if (MainMenu.instance) {
            // Starts the logo animation at the main menu's current normalized time, so the logo
            // continues without a jump between the two scenes.
            Animator.Play("Logo", 0, MainMenu.instance.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        }
    }

    // Update is called once per frame
    void Update()
    {
		ParticleHaloRenderer.material.SetColor("_TintColor", new Color(1, 1, 1, CanvasGroup.alpha));
    }
	
	public void ResetColors() {
        // Zeroes every alpha that LoadScene later fades in.
        CanvasGroup.alpha = 0;
		SpriteMeshInstance.color = new Color(1, 1, 1, 0);
		SpriteRenderer.color = new Color(1, 1, 1, 0);
    }
}
