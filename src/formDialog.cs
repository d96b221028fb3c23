/*
 * Shows a narrated dialog. It waits until Main.main reports no blocked UI ticks, then sets the
 * localized text for the tag, plays the sound with that tag, types the text out and fades the
 * character mesh in. Any key closes it once the UI is not blocked; closing stops the sound, fades
 * the mesh out and calls OnClose when the fade ends. Enabling ducks all playlists to a fifth of
 * the music volume. Disabling restores the volume when requested, then may open the book or go to
 * the credits scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Anima2D;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class formDialog : MonoBehaviour
{    
    public CanvasGroup CanvasGroup;
    public TMPro.TextMeshProUGUI labelText;
    public TMPro.TextMeshProUGUI labelClickToContinue;

    public SpriteMeshInstance SpriteMeshInstance;

    public Action OnClose;
    public string Tag;
    public bool FadeInMusicToRegularVolumeOnClose;
    public bool Closing = false;

    void Start()
    {       
    }

    // Update is called once per frame
    void Update()
    {
        if (!Closing && Input.anyKey && !Main.main.IsUiBlocked)
        {
            CloseDialog();
        }
    }

    public void Show(string _Tag, Action _onClose = null, bool _fadeInMusicToRegularVolumeOnClose = true)
    {
        // Hosted on Main.main because this dialog's object may still be inactive, and Unity cannot
        // start a coroutine on an inactive object.
        Main.main.StartCoroutine(ShowDialogCoRoutine(_Tag, _onClose, _fadeInMusicToRegularVolumeOnClose));
    }
    private IEnumerator ShowDialogCoRoutine(string _Tag, Action _onClose, bool _fadeInMusicToRegularVolumeOnClose)
    {
        while (Main.main.BlockedUITickCount > 0)
            yield return new WaitForSeconds(.01f);

        Tag = _Tag;

        FadeInMusicToRegularVolumeOnClose = _fadeInMusicToRegularVolumeOnClose;

        OnClose = _onClose;

        // Reset so that Update can close a reused dialog again.
        Closing = false;

        Dialogs.ShowDialog(this.gameObject);

        this.gameObject.SetActive(true);

        labelText.text = LocalizationManager.GetTermTranslation(Tag);

        MasterAudio.PlaySound(Tag, 1f, null, 0.7f);
        
        labelClickToContinue.gameObject.SetActive(false);
        labelText.maxVisibleCharacters = 0;

        // The reveal starts after 1 second and shows every character over 3 seconds at a constant
        // rate; the continue prompt appears only when it completes.
        labelText.DOMaxVisibleCharacters(labelText.text.Length, 3f).SetEase(Ease.Linear).SetDelay(1).OnComplete(() => labelClickToContinue.gameObject.SetActive(true));

        Main.main.SetBlockedUiTickCount(1f);

        SpriteMeshInstance.color = new Color(1f, 1f, 1f, 0f);

        DOTween.To(()=> SpriteMeshInstance.color, x=> SpriteMeshInstance.color= x, Color.white, 0.3f);      

        yield return null;
    }

    public void CloseDialog()
    {       
        MasterAudio.StopAllOfSound(Tag);

        DOTween.To(() => SpriteMeshInstance.color, x=> SpriteMeshInstance.color = x, new Color(1f, 1f, 1f, 0f), 0.3f).OnComplete(() =>
        {
            if (OnClose != null)
                OnClose();
        });
        // Set before the fade ends so Update does not call CloseDialog again on later frames while
        // a key is held.
        Closing = true;
        Dialogs.CloseDialog(this.gameObject);

        Main.main.SetBlockedUiTickCount(1f);
    }

    public void OnEnable()
    {
        AnimationUtils.CanPlaySound = false;
        MasterAudio.FadeAllPlaylistsToVolume(Main.main.SaveData.MusicVolume * 0.2f, 0.25f);
    }

    public void OnDisable()
    {       
        AnimationUtils.CanPlaySound = true;
        if (FadeInMusicToRegularVolumeOnClose)
        {
            MasterAudio.FadeAllPlaylistsToVolume(Main.main.SaveData.MusicVolume, 0.25f);
        }

        if (Main.main.player.SaveData.HasGoalToUnlock())
        {
            Village.instance.ShowBook();
        }

        if (Village.GoToCredits)
        {
            Main.main.Save();
            LoadingScreen.NeedBackTo = "village";
            Village.GoToCredits = false;
            LoadingScreen.LoadLevel("credits");
        }
    }
}
