using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the app's sounds. Each sound gets its own AudioSource on a child of the manager's object
/// the first time it plays, with its clip loaded from Resources "Sound/" + its name. The
/// background music and the fire sound of the moxibustion countdown loop until stopped; the
/// voice prompts play once.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public enum AudioName
    {
        BGM,
        FIRE_TIPS,
        FIRE,
        WARNING,
        AIJIU_START,
        AIJIU_FINISH,
        ANMO_START,
        ANMO_FINISH,
        GUASHA_START,
        GUASHA_FINISH,
        TIME_OK,
    }

    private static SoundManager _instance;

    private readonly Dictionary<AudioName, AudioSource> sources = new Dictionary<AudioName, AudioSource>();

    /// <summary>
    /// Made on first use and kept across scene loads, like the other managers.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("SoundManager");
                _instance = go.AddComponent<SoundManager>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Plays the sound from its start, even when it is playing already.
    /// </summary>
    public void PlaySound(AudioName audioName)
    {
        AudioSource source;
        if (!sources.TryGetValue(audioName, out source))
        {
            GameObject go = new GameObject(audioName.ToString());
            go.transform.SetParent(transform, false);
            source = go.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>("Sound/" + audioName);
            source.loop = audioName == AudioName.BGM || audioName == AudioName.FIRE;
            sources[audioName] = source;
        }
        source.Play();
    }

    /// <summary>
    /// Stops the sound; one that never played is left alone.
    /// </summary>
    public void StopSound(AudioName audioName)
    {
        AudioSource source;
        if (sources.TryGetValue(audioName, out source))
        {
            source.Stop();
        }
    }
}
