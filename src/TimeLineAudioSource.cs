/*
 * Each frame, copies the saved effects volume onto this timeline AudioSource and mutes it when
 * that volume is zero or sound is turned off.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class TimeLineAudioSource : MonoBehaviour
{
    public AudioSource AudioSource;

    void Start()
    {

    }

    void Update()
    {
        if (AudioSource.volume != Main.main.SaveData.SfxVolume)
        {
            AudioSource.volume = Main.main.SaveData.SfxVolume;
        }

        AudioSource.mute = Main.main.SaveData.SfxVolume <= 0 || !AnimationUtils.CanPlaySound;
    }
}
