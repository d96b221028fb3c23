/*
 * PlayMagic plays the magic sound and particles. MagicStart and MagicReady toggle
 * Wizard.MagicCompleted, and the wizard's walk loop waits while it is false.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class WizardMagic : MonoBehaviour
{
    public Wizard Wizard;
    public ParticleSystem ParticleSystem;

    public void PlayMagic()
    {
        MasterAudio.PlaySound("magic"); 
        ParticleSystem.Play();
    }

    public void MagicStart()
    {
        Wizard.MagicCompleted = false;
    }

    public void MagicReady()
    {
        Wizard.MagicCompleted = true;
    }
}
