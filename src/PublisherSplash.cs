/*
 * Runs the opening splash sequence. Three images are read from StreamingAssets and shown one after
 * another behind a black fader, while the "splash" scene loads in the background with activation
 * held back. Update waits until the fader is fully clear and about two seconds have passed, then
 * fades to black and swaps in the next loaded image; a missing image ends the sequence early. The
 * final fade-in calls GoToMenu, which releases the held scene load.
 */
using System.Collections;
using System.IO;
using DG.Tweening;
using UnityEngine;
using Sprite = UnityEngine.Sprite;

public class PublisherSplash : MonoBehaviour
{
    /// <summary>
    /// Fader whose sprite alpha gates Update: timing and key skipping act only while its alpha is
    /// exactly 0.
    /// </summary>
    public SpriteFadeInOut Black;
    /// <summary>
    /// While true, the end of the sequence is put off by setting Delay to 3.5, so the check repeats
    /// about half a second later. Start sets it false.
    /// </summary>
    public bool LoadingMain = true;
    bool Completed = false;
    AsyncOperation async;
    float Delay = 0;

    /// <summary>
    /// Number of the image on screen, from 1 to 3; Update increments it before choosing what to
    /// show next.
    /// </summary>
    public int SplashNow = 1;

    public Sprite Splash1;
    public Sprite Splash2;
    public Sprite Splash3;
    public SpriteRenderer SplashSprites;

    public bool PodeSair;

    private string Splash1File;
    private string Splash2File;
    private string Splash3File;

    private void Start()
    {

        Splash1File = Application.streamingAssetsPath + "/splash1.jpg";
        Splash2File = Application.streamingAssetsPath + "/splash2.jpg";
        Splash3File = Application.streamingAssetsPath + "/splash3.jpg";

        // Each loader runs as its own coroutine. On the plain-file branch there is no yield, so
        // that loader finishes inside this call.
        StartCoroutine("LoadSplash1");
        StartCoroutine("LoadSplash2");
        StartCoroutine("LoadSplash3");

        Black.gameObject.SetActive(true);
        Black.FadeOut();

        LoadingMain = false;
        StartCoroutine(LoadSplash());
    }

    IEnumerator LoadSplash1()
    {
        // Paths with a URL scheme must be fetched through WWW; plain paths are read from disk, and
        // a missing file leaves Splash1 as it was assigned in the Inspector.
        if (Splash1File.Contains("://"))
        {
            WWW www = new WWW(Splash1File);
            yield return www;
            if (www.texture)
            {
                Splash1 = UnityEngine.Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 1f);
            }
        }
        else
        {
            // The starting 2x2 size does not matter, because LoadImage resizes the texture to the
            // decoded image.
            Texture2D texture = new Texture2D(2, 2);
            if (File.Exists(Splash1File))
            {
                texture.LoadImage(File.ReadAllBytes(Splash1File));
                // Centre pivot and 1 pixel per unit, so the sprite's size in world units equals
                // its size in pixels.
                Splash1 = UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
            }
        }
        // Only the first loader assigns the renderer, so the first image appears as soon as it
        // loads; the other images are shown by Update.
        SplashSprites.sprite = Splash1;
    }

    /// <summary>
    /// Same loading as LoadSplash1 for the second image, without touching the renderer.
    /// </summary>
    IEnumerator LoadSplash2()
    {
        if (Splash2File.Contains("://"))
        {
            WWW www = new WWW(Splash2File);
            yield return www;
            if (www.texture)
            {
                Splash2 = UnityEngine.Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 1f);
            }
        }
        else
        {
            Texture2D texture = new Texture2D(2, 2);
            if (File.Exists(Splash2File))
            {
                texture.LoadImage(File.ReadAllBytes(Splash2File));
                Splash2 = UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
            }
        }
    }

    IEnumerator LoadSplash3()
    {
        if (Splash3File.Contains("://"))
        {
            WWW www = new WWW(Splash3File);
            yield return www;
            if (www.texture)
            {
                Splash3 = UnityEngine.Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 1f);
            }
        }
        else
        {
            Texture2D texture = new Texture2D(2, 2);
            if (File.Exists(Splash3File))
            {
                texture.LoadImage(File.ReadAllBytes(Splash3File));
                Splash3 = UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
            }
        }
    }



    void Update()
    {
        if (!Completed)
        {
            Delay += Time.deltaTime;
            // Example: 2 seconds after a fade-out ends, SplashNow goes from 1 to 2. If Splash2
            // exists, the fader goes black and ShowSplash2 swaps the image and fades back out; if
            // it does not, the sequence ends.
            if (Delay > 2 && !Completed && Black._spriteNative.color.a == 0)
            {
                Delay = 0;
                SplashNow++;
                if (SplashNow == 2 && Splash2)
                    Black.FadeIn(ShowSplash2);
                else if (SplashNow == 3 && Splash3)
                    Black.FadeIn(ShowSplash3);
                else
                {
                    if (!LoadingMain)
                    {
                        // Set before the final fade so this branch runs only once.
                        Completed = true;
                        Black.FadeIn(GoToMenu);
                    }
                    else
                        Delay = 3.5f;
                }
            }

            // A key press pushes Delay past the 2-second threshold so the next frame advances; the
            // Delay > 1 guard ignores presses during the first second of each image.
            if (Input.anyKeyDown && Black._spriteNative.color.a == 0 && Delay > 1)
            {
                Delay = 4;
            }
        }
    }

    /// <summary>
    /// Called by the fader once the screen is black, so the swap is hidden before it fades back
    /// out.
    /// </summary>
    void ShowSplash3()
    {
        SplashSprites.sprite = Splash3;
        Black.FadeOut();
    }

    void ShowSplash2()
    {
        SplashSprites.sprite = Splash2;
        Black.FadeOut();
    }

    /// <summary>
    /// Lets the held load finish and activate the new scene; async is set by LoadSplash, which
    /// Start begins.
    /// </summary>
    public void GoToMenu()
    {
        async.allowSceneActivation = true;
    }

    IEnumerator LoadSplash()
    {
        // With activation held back, the load does not finish, so the yield below resumes only
        // after GoToMenu allows it.
        async = Application.LoadLevelAsync("splash");
        async.allowSceneActivation = false;
        yield return async;
        PodeSair = true;
    }
}
