/*
 * Plays background music on one AudioSource and one-shot effects on another, with clips looked up
 * by name in SoundInGame. Two flags are saved in PlayerPrefs as "True"/"False" strings: background
 * plays only while _isMuteSound is true, and effects play only while _isMuteEffect is true.
 * Background music is either a single track or a playlist whose coroutine starts a random next
 * track when one ends. stopPlayBg pauses the music, and resumeBg either unpauses it or restarts
 * the stored track.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoSingleton<SoundManager>
{



    public bool _isMuteEffect;
    public bool _isMuteSound;

    AudioSource audioSource;
    AudioSource effectSource;
    [Header("RESOURCE SOUND")]
    public List<AudioClip> SoundAllList;

    public Dictionary<string, AudioClip> SoundInGame;

    private string m_soundPlayCurrent;
    private bool m_soundPlayLoop;
    private List<string> m_soundList;
    private Coroutine m_playListCoroutine;
    private bool m_isPauseBg;

    /// <summary>
    /// These are the PlayerPrefs keys under which the two flags are saved as strings.
    /// </summary>
    private string EFFECT = "effect";
    private string SOUND = "sound";

    /// <summary>
    /// Keeps this object across scene loads and runs Init before any other call can reach the
    /// AudioSources.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(_instance);
        Init();
    }

    public void Init()
    {
        registerAction();

        // On the first run, both flags are toggled from false to true and saved as "True", so
        // sound and effects start enabled and the keys exist for the reads below. This runs before
        // the AudioSources are added, so the stop and resume calls inside the toggles find
        // audioSource null and do nothing.
        if (PlayerPrefs.GetInt("FirstLoad") == 0)
        {
            PlayerPrefs.SetInt("FirstLoad", 1);
            this.UpdateSettingEffect();
            this.UpdateSettingSound();
        }

        audioSource = gameObject.AddComponent<AudioSource>();
        effectSource = gameObject.AddComponent<AudioSource>();
        // Convert.ToBoolean parses the "True"/"False" strings that were written with
        // bool.ToString.
        _isMuteEffect = System.Convert.ToBoolean(PlayerPrefs.GetString(EFFECT));
        _isMuteSound = System.Convert.ToBoolean(PlayerPrefs.GetString(SOUND));
        StartCoroutine(startGetSetting());
        startLoadSound();
    }

    private void LoadSound()
    {
        // Clips are keyed by asset name, and Dictionary.Add throws if two clips share a name.
        // SoundAllList is emptied afterwards, so every later lookup goes through SoundInGame.
        SoundInGame = new Dictionary<string, AudioClip>();

        if (SoundAllList != null)
        {
            foreach(AudioClip au in SoundAllList)
            {
                SoundInGame.Add(au.name, au);
            }
        }


        SoundAllList.Clear();

    }



    void Start()
    {
        
    }

    IEnumerator startGetSetting()
    {
        yield return null;
    }


    public void registerAction()
    {
      
    }

    #region load sound

    void startLoadSound()
    {
        LoadSound();
    }

    #endregion

    #region setting sound

    /// <summary>
    /// Flips the flag and saves it. Turning it to false pauses any music, and turning it to true
    /// resumes or restarts it.
    /// </summary>
    public void UpdateSettingSound()
    {
        _isMuteSound = !_isMuteSound;
        PlayerPrefs.SetString(SOUND, _isMuteSound.ToString());
        if (!_isMuteSound)
        {
            stopPlayBg();
        }
        else
        {
            resumeBg();
        }
    }

    public void UpdateSettingEffect()
    {
        _isMuteEffect = !_isMuteEffect;
        PlayerPrefs.SetString(EFFECT, _isMuteEffect.ToString());
    }

    /// <summary>
    /// An unknown name gives null, and both play methods then skip playing.
    /// </summary>
    private AudioClip getAudioByName(string name)
    {
        if (SoundInGame.ContainsKey(name))
        {
            return SoundInGame[name];
        }
        return null;
    }

    /// <summary>
    /// Sets the flag to a given value instead of toggling it, with the same pause or resume step.
    /// </summary>
    public void SetMuteSound(bool isMute)
    {
        _isMuteSound = isMute;
        PlayerPrefs.SetString(SOUND, _isMuteSound.ToString());
        if (!_isMuteSound)
        {
            stopPlayBg();
        } else
        {
            resumeBg();
        }
    }

    public void SetMuteEffect(bool isMute)
    {
        _isMuteEffect = isMute;
        PlayerPrefs.SetString(EFFECT, _isMuteEffect.ToString());
    }

    #endregion

    #region play sound

    public void PlaySound(string sound)
    {
        if (effectSource != null && _isMuteEffect)
        {
            Debug.Log("PLAY SOUND " + sound);
            AudioClip clip = getAudioByName(sound);
            // A Coin effect first stops any effect still sounding on effectSource. Other effects
            // layer over each other through PlayOneShot.
            if(effectSource.isPlaying && sound == SoundName.Coin)
            {
                effectSource.Stop();
            }
            if (clip != null)
            {
                effectSource.PlayOneShot(clip);
            }

            
        }
    }

    /// <summary>
    /// The list needs at least one name. Element 0 plays first, and later tracks are picked at
    /// random by doPlayList.
    /// </summary>
    public void PlayListBg(List<string> sounds)
    {
        m_soundList = sounds;
        PlayBg(m_soundList[0], false , true);
    }

    public void PlayBg(string sound, bool isLoop , bool isPlayList = false)
    {
        // The track and loop flag are stored even while disabled, so resumeBg can start them
        // later instead of a track that was paused.
        m_soundPlayCurrent = sound;
        m_soundPlayLoop = isLoop;
        m_isPauseBg = false;
        if (audioSource != null && _isMuteSound)
        {
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }

            if (!audioSource.isPlaying)
            {
                AudioClip clip = getAudioByName(sound);
                if (clip != null)
                {
                    Debug.Log("PLAY BG " + sound);
                    audioSource.clip = clip;
                    audioSource.loop = isLoop;
                    audioSource.Play();
                }

            }
        }
        // Playlist mode starts a coroutine that picks the next track when the current one ends,
        // in place of the one already running.
        if (isPlayList)
        {
            if (m_playListCoroutine != null)
            {
                StopCoroutine(m_playListCoroutine);
            }
            m_playListCoroutine = StartCoroutine(doPlayList());
        }
    }

    private IEnumerator doPlayList()
    {
        // Waits one frame so isPlaying reflects the clip that was just started. A track paused by
        // turning sound off has not ended.
        yield return null;
        while (audioSource.isPlaying || m_isPauseBg)
        {
            yield return null;
        }

        PlayBg(m_soundList[UnityEngine.Random.Range(0, m_soundList.Count)], false, true);
    }

    public void stopPlayBg()
    {
        if (audioSource != null)
        {
            if (audioSource.isPlaying)
            {
                audioSource.Pause();
                m_isPauseBg = true;
            }
        }


    }

    public void resumeBg()
    {
        if (audioSource != null)
        {
            // A paused track is unpaused where it stopped, and the pause flag is cleared so
            // doPlayList can go on.
            if (audioSource.isPlaying || m_isPauseBg)
            {
                m_isPauseBg = false;
                audioSource.UnPause();
            }
            else
            {
                // With nothing playing or paused, the last track given to PlayBg is started again
                // without playlist mode.
                PlayBg(m_soundPlayCurrent, m_soundPlayLoop, false);
            }
        }


    }

    public void stopSoundClick()
    {
        if (effectSource != null)
        {
            effectSource.Stop();
        }
    }
    #endregion
}
