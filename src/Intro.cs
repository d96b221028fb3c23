/*
 * Plays the intro timeline after a four-second fade from black, and lets the player skip it. Awake
 * marks the intro as seen, and Skip saves, stops the timeline and loads the village scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Intro : MonoBehaviour
{
    public PlayableDirector PlayableDirector;
    public Image Black;

    void Awake()
    {
        // The flag is cleared as soon as the intro starts, so leaving early still counts as seen.
        Main.main.player.SaveData.NeedShowIntro = false;

        Black.gameObject.SetActive(true);
        // The timeline only starts once the black cover has fully faded out.
        Black.DOFade(0, 4).OnComplete(() => { PlayableDirector.Play();});
    }

	// Update is called once per frame
	void Update ()
	{
		
	}

    public void Skip()
    {
        // Saving before loading keeps the cleared intro flag.
        Main.main.Save();
        PlayableDirector.Stop();
        LoadingScreen.LoadLevel("village");
    }

    public void PlaySound(string _sound)
    {
        // Sounds requested here only play while AnimationUtils allows sound.
        if (AnimationUtils.CanPlaySound)
            DarkTonic.MasterAudio.MasterAudio.PlaySound(_sound);
    }
}
