/*
 * Keeps one persistent audio object and plays music and sound effects through its single shared
 * AudioSource. The first instance to start registers itself in Active, survives scene loads, and
 * creates or reuses the AudioSource. Any later instance destroys its own GameObject. The static
 * play methods read only that shared source, so they do nothing until a first instance has run
 * Start.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    static AudioManager Active;
    static AudioSource m_audioSource = null;

    public void Start()
    {
        // Only the first instance claims the role; the renamed object is kept across scene
        // changes.
        if (Active == null)
        {
            gameObject.name = GetType().ToString();
            DontDestroyOnLoad(gameObject);

            m_audioSource = GetComponent<AudioSource>();
            if (m_audioSource == null)
            {
                m_audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
            }

            Active = this;
        }
        else
        {
            // A duplicate, such as one placed again in a reloaded scene, is removed so only one
            // shared source exists.
            Destroy(gameObject);
        }
    }

    public static bool IsMusicPlaying()
    {
        // Returns false in every case, so the check on it in the music methods never stops
        // playback.
        return false;
    }

    public static void PlayMusic(AudioSource audioSource, AudioClip sound)
    {
        if (!AudioManager.IsMusicPlaying() && m_audioSource && sound)
        {
            // Assigning a new clip and calling Play replaces whatever music the shared source was
            // playing.
            m_audioSource.volume = 1.0f;
            m_audioSource.clip = sound;
            m_audioSource.loop = true;
            m_audioSource.Play();
        }
    }

    public static void PlayMusic(AudioSource audioSource, AudioClip sound, float volumeValue)
    {
        if (!AudioManager.IsMusicPlaying() && m_audioSource && sound)
        {
            m_audioSource.volume = volumeValue;
            m_audioSource.clip = sound;
            m_audioSource.loop = true;
            m_audioSource.Play();
        }
    }

    public static void PlayMusicOneShot(AudioSource audioSource, AudioClip sound)
    {
        if (!AudioManager.IsMusicPlaying() && m_audioSource && sound)
        {
            // PlayOneShot ignores the loop flag, so this clip sounds once even though loop is set.
            m_audioSource.Stop();
            m_audioSource.clip = sound;
            m_audioSource.loop = true;
            m_audioSource.PlayOneShot(sound);
        }
    }

    public static void PlaySfx(AudioSource audioSource, AudioClip sound)
    {
        // An AudioListener volume of exactly zero means global mute, so the one-shot is skipped.
        if (m_audioSource && sound && AudioListener.volume != 0f)
        {
            m_audioSource.PlayOneShot(sound);
        }
    }

    public static void PlaySfx(AudioSource audioSource, AudioClip sound, float volumeValue)
    {
        if (m_audioSource && sound && AudioListener.volume != 0f)
        {
            m_audioSource.PlayOneShot(sound, volumeValue);
        }
    }
}
