/*
 * Plays or stops a given AudioSource, skipping null, and plays clips once through one shared
 * AudioSource.
 */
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

    public static void StopSound(AudioSource audioSource)
    {
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }

    private static AudioSource _oneShotSource;

    public static void PlaySound(AudioClip audioClip)
    {
        // Made on the first clip played and kept across scene loads, so every later clip reuses
        // it.
        if (_oneShotSource == null)
        {
            var player = new GameObject("SoundManager");
            Object.DontDestroyOnLoad(player);
            _oneShotSource = player.AddComponent<AudioSource>();
        }
        _oneShotSource.PlayOneShot(audioClip);
    }
}
