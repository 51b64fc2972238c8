/*
 * Plays sounds through a lazily created manager that persists across scenes. Background music has
 * its own dedicated source; music and effects share a pool of sources. Play loads the clip from
 * Resources on every call, reuses the first idle source and adds a new one only when all are busy,
 * so the pool grows but never shrinks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Plays music, sound effects and the background music on its own audio sources. Clips load from
/// Resources at searchPath + path. The manager lives across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            // A destroyed instance tests false as well, so a new manager is created in its place.
            if (!m_instance)
            {
                GameObject go = new GameObject("[AudioManager]");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    public string searchPath = "";
    public float bgMusicVolume = 1;

    private AudioSource m_bgMusic;
    private List<AudioSource> m_sources = new List<AudioSource>();

    /// <summary>
    /// With single, a clip already playing under this path is not started again; music is single
    /// unless told otherwise.
    /// </summary>
    public void PlayMusic(string path, float volume = 1, bool loop = false, bool fadeIn = false, bool single = true)
    {
        AudioSource source = Play(path, volume, loop, single);
        // Play returns null when single skips a clip that is already playing, and then nothing is
        // faded; otherwise the volume goes from 0 up to volume over one second.
        if (source != null && fadeIn)
        {
            source.volume = 0;
            DOTween.To(() => source.volume, x => source.volume = x, volume, 1f);
        }
    }

    /// <summary>
    /// Starts after delay seconds; single as for PlayMusic.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1, float delay = 0, bool single = false, bool loop = false)
    {
        if (delay > 0)
        {
            // The single check happens when the delay ends, not when it is asked for.
            StartCoroutine(PlayLater(path, volume, delay, single, loop));
            return;
        }
        Play(path, volume, loop, single);
    }

    IEnumerator PlayLater(string path, float volume, float delay, bool single, bool loop)
    {
        yield return new WaitForSeconds(delay);
        Play(path, volume, loop, single);
    }

    public void StopMusicByPath(string path)
    {
        // Matches the full path, searchPath included, against each clip's name.
        string clipPath = searchPath + path;
        foreach (AudioSource source in m_sources)
        {
            if (source.clip && source.clip.name == clipPath)
            {
                source.Stop();
            }
        }
    }

    public void PlayBgMusic(AudioClip clip, bool loop)
    {
        // The background source is added once and kept out of m_sources, so Play never reuses it.
        if (m_bgMusic == null)
        {
            m_bgMusic = gameObject.AddComponent<AudioSource>();
        }
        m_bgMusic.clip = clip;
        m_bgMusic.loop = loop;
        // Uses bgMusicVolume, not a per-call volume.
        m_bgMusic.volume = bgMusicVolume;
        m_bgMusic.Play();
    }

    public void StopBgMusic()
    {
        if (m_bgMusic != null)
        {
            m_bgMusic.Stop();
        }
    }

    private AudioSource Play(string path, float volume, bool loop, bool single)
    {
        AudioClip clip = Resources.Load<AudioClip>(searchPath + path);
        AudioSource free = null;
        foreach (AudioSource source in m_sources)
        {
            // With single, a matching clip that is still playing stops the scan at once, even if
            // an idle source was found earlier.
            if (source.isPlaying && source.clip == clip && single)
            {
                return null;
            }
            if (!source.isPlaying && free == null)
            {
                free = source;
            }
        }
        if (free == null)
        {
            // Only when every source is busy, so the pool grows by one.
            free = gameObject.AddComponent<AudioSource>();
            m_sources.Add(free);
        }
        free.clip = clip;
        free.loop = loop;
        free.volume = volume;
        free.Play();
        return free;
    }
}
