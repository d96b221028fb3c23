/*
 * Moves between scenes through a dedicated loading scene. The static LoadLevel records the target
 * and blocks the UI. It then fades to black and loads the scene named loading. There, Start
 * unloads unused assets and runs LoadScene, which fades in the Loading visuals and loads the
 * target asynchronously with activation held back. It fills the bar as progress allows, fades
 * everything out, and lets ExitNow activate the target. The static fields carry the target and
 * state across the scene change.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour {

    public static string LevelToLoad = "mainmenu";
    public static bool LoadingNow = false;
    /// <summary>
    /// Every target except credits is recorded here; MainMenu.Start resets it to mainmenu.
    /// </summary>
    public static string LasttLevelLoaded = "";
    public static string NeedBackTo = "";
    AsyncOperation async;
    public Loading Loading;

    public void Awake() {
        // Needs Loading's Awake to have run first to pick up its instance.
        Loading = Loading.instance;
    }
    // Start is called before the first frame update
    void Start() {
        Resources.UnloadUnusedAssets();
        StartCoroutine(LoadScene());
    }

    public void ExitNow() {
        Loading.FillBar.fillAmount = 0;
        Main.main.BlockedUITickCount = 0.5f;
        LoadingNow = false;
        // Releasing activation lets the target scene replace the loading scene.
        async.allowSceneActivation = true;
        Main.main.FadeOutBlack(null);
        Dialogs.CloseModals();
        Main.main.BlockedUITickCount = 0;
        UIDisableInput.Enabled = true;
        UIDisableInput.Enabled = false;
    }

    public void OnEnable() {
        Loading.instance.ResetColors();
    }

    public static void LoadLevel(string _Level) {
        if (_Level != "credits") {
            LasttLevelLoaded = _Level;
        }

        LoadingNow = true;
        LevelToLoad = _Level;
        // A 100 s block keeps input off for the whole transition; ExitNow lowers it again.
        Main.main.SetBlockedUiTickCount(100);
        Dialogs.Modals.Clear();
        Main.main.FadeInBlack(() => SceneManager.LoadScene("loading"));
    }

    public void Update() {
    }

    IEnumerator LoadScene() {
        Loading.Black.color = new Color(0, 0, 0, 0);
        Loading.CanvasGroup.DOFade(1, 0.5f);
        DOTween.ToAlpha(() => Loading.SpriteMeshInstance.color, x => Loading.SpriteMeshInstance.color = x, 1, 0.5f);
        Loading.SpriteRenderer.DOFade(1, 0.5f);
        Loading.ParticleHalo.transform.localPosition = new Vector3(-192, 0, 0);
        Loading.ParticleHalo.Play();
        Loading.ParticleHalo.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        Loading.Black.DOFade(0.5f, 0.5f);

        yield return new WaitForSeconds(0.5f);
        async = SceneManager.LoadSceneAsync(LevelToLoad);
        // While activation is held, Unity reports progress only up to 0.9, so the first loop below
        // stops there.
        async.allowSceneActivation = false;
        float count = 0;

        while (count < 0.9f) {
            // The bar climbs 0.01 per tick and only while it is behind real progress, so it never
            // runs ahead. At that pace, reaching 0.9 takes at least about 0.9 s.
            if (count < async.progress) {
                count += 0.01f;
            }

            Loading.FillBar.fillAmount = count;
            // Moves the halo along the bar: count 0 gives x −192, 0.5 gives 1, and 1 gives 194.
            Loading.ParticleHalo.transform.localPosition = new Vector3((386 * count) - 192, 0, 0);
            yield return new WaitForSeconds(0.01f);
        }

        // Fills the last tenth at a fixed pace, whatever the load progress.
        while (count < 1) {
            count += 0.01f;
            Loading.FillBar.fillAmount = count;
            Loading.ParticleHalo.transform.localPosition = new Vector3((386 * count) - 192, 0, 0);
            yield return new WaitForSeconds(0.01f);
        }

        Loading.ParticleHalo.Stop();
        Loading.ParticleHalo.transform.localPosition = new Vector3(-192, 0, 0);
        Loading.ParticleHalo.gameObject.SetActive(false);
        Loading.Black.DOFade(0, 0.5f);
        // The canvas and sprites fade only after the black overlay has faded; the 1 s wait covers
        // both 0.5 s stages before ExitNow.
        Loading.CanvasGroup.DOFade(0, 0.5f).SetDelay(0.5f);
        DOTween.ToAlpha(() => Loading.SpriteMeshInstance.color, x => Loading.SpriteMeshInstance.color = x, 0, 0.5f).SetDelay(0.5f) ;
        Loading.SpriteRenderer.DOFade(0, 0.5f).SetDelay(0.5f);

        yield return new WaitForSeconds(1);

        ExitNow();
    }


}
