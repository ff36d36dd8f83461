using UnityEngine;

/// <summary>
/// Plays the game's sounds.
/// </summary>
public static class SoundManager
{
    public static void PlaySound(AudioSource audioSource)
    {
        if (audioSource != null)
        {
            audioSource.Play();
        }
    }
}
