/*
 * A lazily created singleton that loads music and effect clips from Resources by path and keeps
 * the current ones, along with two volumes clamped to 0..1.
 */
using System;
using UnityEngine;

/// <summary>
/// Music and sound effects, loaded from Resources ("Music/Theme", "Effect/UI/buttonL", ...).
/// Keeps what plays and at what volume; the music goes on across scenes.
/// </summary>
public class SoundController
{
    static SoundController instance;

    public static SoundController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SoundController();
            }
            return instance;
        }
    }

    public string backgroundMusic;
    public AudioClip backgroundMusicClip;
    public float backgroundMusicVolume = 1f;
    public string lastSound;
    public AudioClip lastSoundClip;
    public float effectVolume = 1f;

    public void PlayBackgroundMusic(string path)
    {
        // Asking for the music already set returns early, so the same theme is not loaded again;
        // PlaySound has no such check and loads on every call.
        if (path == backgroundMusic)
        {
            return;
        }
        backgroundMusic = path;
        backgroundMusicClip = Resources.Load<AudioClip>(path);
    }

    public void PlaySound(string path)
    {
        lastSound = path;
        lastSoundClip = Resources.Load<AudioClip>(path);
    }

    public void SetBackgroundMusicVolume(float volume)
    {
        // Clamped to 0..1: 1.5 becomes 1, and -0.2 becomes 0.
        backgroundMusicVolume = Math.Max(0f, Math.Min(1f, volume));
    }

    public void SetEffectVolume(float volume)
    {
        effectVolume = Math.Max(0f, Math.Min(1f, volume));
    }
}
