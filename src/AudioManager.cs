using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds. Effects are clips or Resources paths ("Sounds/...", "VO/...") played
/// once, after an optional delay in seconds; music is kept per path so it can be stopped by the
/// same path; the background music has its own source. Made on first use and kept across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager _instance;
    private AudioSource _effects;
    private AudioSource _bgMusic;
    private Dictionary<string, AudioSource> _music = new Dictionary<string, AudioSource>();

    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioManager>();
                _instance._effects = go.AddComponent<AudioSource>();
                _instance._bgMusic = go.AddComponent<AudioSource>();
            }
            return _instance;
        }
    }

    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        PlaySoundEffect(Resources.Load<AudioClip>(path), volume, delay);
    }

    public void PlaySoundEffect(AudioClip clip, float volume = 1f, float delay = 0f)
    {
        if (clip == null)
            return;
        if (delay > 0)
            StartCoroutine(PlayLater(clip, volume, delay));
        else
            _effects.PlayOneShot(clip, volume);
    }

    private IEnumerator PlayLater(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        _effects.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// Music already playing under this path goes on unless restart is asked.
    /// </summary>
    public void PlayMusic(string path, float volume = 1f, bool loop = true, bool restart = false)
    {
        AudioSource source;
        if (!_music.TryGetValue(path, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(path);
            _music[path] = source;
        }
        if (source.isPlaying && !restart)
            return;
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (_music.TryGetValue(path, out source))
            source.Stop();
    }

    public void PlayBgMusic(AudioClip clip, bool loop = true)
    {
        if (_bgMusic.clip == clip && _bgMusic.isPlaying)
            return;
        _bgMusic.clip = clip;
        _bgMusic.loop = loop;
        _bgMusic.Play();
    }
}
