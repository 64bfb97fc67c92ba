/*
 * Plays named clips from soundList on shared or supplied audio sources. It also keeps the player's
 * sound volume and vibration settings, stored through CryptedPlayerPrefs and loaded on first read.
 * Background music plays on bgAudio at 30% or 60% of the sound volume, chosen by reduceBGSound.
 * The music moves to a new level through one BGVolumeFader coroutine at a time. Changing the
 * volume saves it and pushes it to every playing AudioSource at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource bgAudio;
    public AudioSource effectAudio;
    public AudioClip[] soundList;
    public string currBGSound;

    /// <summary>
    /// -1 means not loaded yet; the first read of soundVolume replaces it with the stored or
    /// default value.
    /// </summary>
    private float _soundVolume = -1f;
    public const float defaultSoundVolume = 1f;

    /// <summary>
    /// Same not-loaded marker as _soundVolume, used for the vibration setting.
    /// </summary>
    private int _vibration = -1;
    public const int defaultVibration = 1;

    private bool reduceBGSound = false;
    private IEnumerator volumeFader = null;

    public static SoundManager instance
    {
        get { return GAMEManager.instance.soundMgr; }
    }

    /// <summary>
    /// Muting stores 0; unmuting stores 1 rather than restoring an earlier level.
    /// </summary>
    public bool soundMute
    {
        get
        {
            if (soundVolume == 0f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {
            if (value)
            {
                soundVolume = 0f;
            }
            else
            {
                soundVolume = 1f;
            }
        }
    }

    private float soundVolume
    {
        get
        {
            if (_soundVolume < 0f)
            {
                _soundVolume = CryptedPlayerPrefs.GetFloat("SoundVolume", defaultSoundVolume);
            }
            return _soundVolume;
        }
        set
        {
            // Every write saves the value and reapplies it to playing sources.
            CryptedPlayerPrefs.SetFloat("SoundVolume", value);
            _soundVolume = value;

            UpdateSoundVolume();
        }
    }

    public bool vibrationMute
    {
        get
        {
            return vibration == 0;
        }
        set
        {
            // Stored as 0 for off and 1 for on.
            vibration = value ? 0 : 1;
        }
    }

    private int vibration
    {
        get
        {
            if (_vibration < 0)
            {
                _vibration = CryptedPlayerPrefs.GetInt("Vibration", defaultVibration);
            }
            return _vibration;
        }
        set
        {
            CryptedPlayerPrefs.SetInt("Vibration", value);
            _vibration = value;
        }
    }

    /// <summary>
    /// Plays the first clip whose name equals soundId once on effectAudio at the current volume.
    /// Returns false if soundId is null, empty or unmatched.
    /// </summary>
    public virtual bool Play(string soundId)
    {
        if (string.IsNullOrEmpty(soundId))
        {
            return false;
        }

        for (int i = 0; i < soundList.Length; ++i)
        {
            if (soundList[i].name == soundId)
            {
                effectAudio.PlayOneShot(soundList[i], soundVolume);
                return true;
            }
        }
        return false;
    }

    public virtual bool Play(GameObject parent, string soundId, bool loop = false)
    {
        if (string.IsNullOrEmpty(soundId))
        {
            return false;
        }

        for (int i = 0; i < soundList.Length; ++i)
        {
            if (soundList[i].name == soundId)
            {
                // One-shot sounds play at parent's position. Looped sounds reuse or add an
                // AudioSource on parent, so they can later be stopped through Stop.
                if (!loop)
                {
                    AudioSource.PlayClipAtPoint(soundList[i], parent.transform.position, soundVolume);
                }
                else
                {
                    AudioSource source = parent.GetComponent<AudioSource>();
                    if (source == null)
                    {
                        source = parent.AddComponent<AudioSource>();
                    }

                    source.loop = loop;
                    source.volume = soundVolume;
                    source.clip = soundList[i];
                    source.Play();
                }
                return true;
            }
        }
        return false;
    }

    public virtual bool Play(AudioSource audio, string soundId, bool loop = false)
    {
        if (string.IsNullOrEmpty(soundId))
        {
            return false;
        }

        for (int i = 0; i < soundList.Length; ++i)
        {
            if (soundList[i].name == soundId)
            {
                audio.loop = loop;
                audio.volume = soundVolume;
                audio.clip = soundList[i];
                audio.Play();
                return true;
            }
        }
        return false;
    }

    public virtual void Stop(AudioSource audio)
    {
        audio.Stop();
    }

    public virtual bool PlayBGSound(string soundId)
    {
        if (string.IsNullOrEmpty(soundId))
        {
            return false;
        }

        for (int i = 0; i < soundList.Length; ++i)
        {
            if (soundList[i].name == soundId)
            {
                // The id is recorded before playback, so currBGSound names the track even while
                // its fade runs.
                currBGSound = soundId;

                if (bgAudio.isPlaying)
                {
                    bgAudio.Stop();
                }
                bgAudio.clip = soundList[i];

                // Starts a fade from bgAudio's current volume toward the level for the current
                // reduce state, so a new track stays reduced if the music was reduced.
                if (reduceBGSound)
                {
                    ReduceBGVolume();
                }
                else
                {
                    RecoveryBGVolume();
                }

                bgAudio.Play();

                return true;
            }
        }
        return false;
    }

    public virtual void StopBGSound()
    {
        if (bgAudio.isPlaying)
        {
            bgAudio.Stop();
        }
        currBGSound = string.Empty;
    }

    public void ReduceBGVolume()
    {
        reduceBGSound = true;

        // The running fader is stopped first so that two faders never step the volume at once.
        if (volumeFader != null)
        {
            StopCoroutine(volumeFader);
        }

        volumeFader = BGVolumeFader();
        StartCoroutine(volumeFader);
    }

    public void RecoveryBGVolume()
    {
        reduceBGSound = false;

        if (volumeFader != null)
        {
            StopCoroutine(volumeFader);
        }

        volumeFader = BGVolumeFader();
        StartCoroutine(volumeFader);
    }

    /// <summary>
    /// Moves bgAudio.volume toward its target in steps of a thirtieth of the distance, one every
    /// 0.1 seconds, about 3 seconds in all. Example: with sound volume 1 and music at 0.6, reducing
    /// gives a target of 0.3 and a step of -0.01. The loop stops once it reaches or passes the
    /// target, and the last lines set the exact value.
    /// </summary>
    IEnumerator BGVolumeFader()
    {
        float finalVolume = soundVolume;

        if (reduceBGSound)
        {
            finalVolume *= 0.3f;
        }
        else
        {
            finalVolume *= 0.6f;
        }

        float dv = (finalVolume - bgAudio.volume) / 30f;

        if (dv == 0)
        {
            yield break;
        }
        else if (dv < 0)
        {
            while (finalVolume < bgAudio.volume)
            {
                bgAudio.volume += dv;
                yield return new WaitForSeconds(0.1f);
            }
        }
        else if (dv > 0)
        {
            while (finalVolume > bgAudio.volume)
            {
                bgAudio.volume += dv;
                yield return new WaitForSeconds(0.1f);
            }
        }

        bgAudio.volume = finalVolume;
        volumeFader = null;
    }

    void UpdateSoundVolume()
    {
        // Sets every playing AudioSource in the scene to the raw sound volume, including looped
        // sources created by Play.
        AudioSource[] audioSources = FindObjectsOfType<AudioSource>();

        for (int i = 0; i < audioSources.Length; ++i)
        {
            if (audioSources[i].isPlaying)
            {
                audioSources[i].volume = soundVolume;
            }
        }

        // The music goes straight to its 30% or 60% level, and a fade under way, which aimed at
        // the old volume, stops.
        if (volumeFader != null)
        {
            StopCoroutine(volumeFader);
            volumeFader = null;
        }
        bgAudio.volume = soundVolume * (reduceBGSound ? 0.3f : 0.6f);
    }
}
