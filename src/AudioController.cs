using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and its one looped music track. Clips are loaded from
/// Resources/Sounds by name; a missing clip is reported and counts as zero seconds long. All
/// AudioSources sit on one object that survives scene loads and is made again if destroyed.
/// </summary>
public static class AudioController
{
    const string SoundsFolder = "Sounds/";

    static GameObject holder;
    static AudioSource music;
    static readonly List<AudioSource> sounds = new List<AudioSource>();
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    static float musicVolume = 1f;

    public static void PlaySound(string name)
    {
        AudioClip clip = GetClip(name);
        if (clip == null)
        {
            return;
        }

        AudioSource source = GetFreeSoundSource();
        source.clip = clip;
        source.loop = false;
        source.volume = 1f;
        source.Play();
    }

    /// <summary>
    /// Loops the named track and stops any other; the same track already playing keeps going.
    /// </summary>
    public static void PlayMusic(string name)
    {
        CheckHolder();
        if (music.clip != null && music.clip.name == name && music.isPlaying)
        {
            return;
        }

        music.Stop();
        AudioClip clip = GetClip(name);
        music.clip = clip;
        if (clip == null)
        {
            return;
        }

        music.loop = true;
        music.volume = musicVolume;
        music.Play();
    }

    public static void SetMusicVolume(float volume)
    {
        CheckHolder();
        musicVolume = volume;
        music.volume = volume;
    }

    /// <summary>
    /// Length of the clip in seconds, or 0 when the clip is missing.
    /// </summary>
    public static float GetSoundLength(string name)
    {
        AudioClip clip = GetClip(name);
        return clip != null ? clip.length : 0f;
    }

    public static bool IsSoundPlaying(string name)
    {
        CheckHolder();
        foreach (AudioSource source in sounds)
        {
            if (source.isPlaying && source.clip != null && source.clip.name == name)
            {
                return true;
            }
        }
        return false;
    }

    public static void StopSound(string name)
    {
        CheckHolder();
        foreach (AudioSource source in sounds)
        {
            if (source.clip != null && source.clip.name == name)
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// Stops every sound; the music keeps playing.
    /// </summary>
    public static void ReleaseSounds()
    {
        CheckHolder();
        foreach (AudioSource source in sounds)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Stops every sound and the music.
    /// </summary>
    public static void ReleaseStreams()
    {
        ReleaseSounds();
        music.Stop();
    }

    static AudioClip GetClip(string name)
    {
        AudioClip clip;
        if (clips.TryGetValue(name, out clip) && clip != null)
        {
            return clip;
        }

        clip = Resources.Load<AudioClip>(SoundsFolder + name);
        if (clip == null)
        {
            Debug.LogWarning("AudioController: sound '" + name + "' not found in Resources/" + SoundsFolder);
            return null;
        }

        clips[name] = clip;
        return clip;
    }

    /// <summary>
    /// Reuses a sound source that has finished, or adds a new one.
    /// </summary>
    static AudioSource GetFreeSoundSource()
    {
        CheckHolder();
        foreach (AudioSource source in sounds)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }

        AudioSource added = holder.AddComponent<AudioSource>();
        sounds.Add(added);
        return added;
    }

    /// <summary>
    /// Creates the object of the sources on first use, and again if it was destroyed.
    /// </summary>
    static void CheckHolder()
    {
        if (!holder)
        {
            holder = new GameObject("AudioController");
            Object.DontDestroyOnLoad(holder);
            sounds.Clear();
            music = holder.AddComponent<AudioSource>();
            music.loop = true;
            music.volume = musicVolume;
        }
    }
}
