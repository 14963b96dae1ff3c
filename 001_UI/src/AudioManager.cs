/*
 * Plays background music through the AudioSource on its own GameObject, and sound effects through
 * AudioSource components it adds, one per effect name. Effect clips are found by name in the audio
 * config table, loaded synchronously and kept in a small frequency cache. The music clip loads
 * asynchronously, and the previous music asset is unloaded once the new one plays. Update destroys
 * finished effect sources every frame, and a settings listener stops or resumes the music when the
 * music switch changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance = null;
    /// <summary>
    /// Falls back to a scene search when Awake has not run yet, and throws if the scene has no
    /// AudioManager.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = UnityEngine.Object.FindObjectOfType<AudioManager>();
                if (null == _instance)
                    throw new ArgumentException("lost of audio manager");
            }
            return _instance;
        }
    }

    public bool IsEnabled { get { return true; } }

    private UnityEngine.AudioSource BGMAudioSource;
    /// <summary>
    /// Maps each effect name to its live AudioSource. While a name is present here, a second play
    /// of that name is blocked until it finishes or is stopped.
    /// </summary>
    private Dictionary<string, UnityEngine.AudioSource> saPair;
    private FrequencyCache<UnityEngine.AudioClip> audioCache;
    private const string sfxPath = "Audio/SFX/";
    private const string bgmPath = "Audio/BGM/";
    /// <summary>
    /// Last requested music name. It is kept even while music is off, so the music can start when
    /// the setting is turned back on.
    /// </summary>
    private string musicName = null;
    private List<string> deleteSA = new List<string>();

    [DevSetting("Mute Sound")]
    private static bool devMuteSound = false;

    private void Awake()
    {
        _instance = this;
        BGMAudioSource = gameObject.GetComponent<AudioSource>();
        saPair = new Dictionary<string, AudioSource>(2);
        audioCache = new FrequencyCache<UnityEngine.AudioClip>(5);
        // Awake subscribes the handler and Dispose removes it; nothing here calls Dispose on
        // destroy.
        SettingManager.Instance.OnSettingChanged += OnSettingChangeHandler;
    }

    public void Dispose()
    {
        SettingManager.Instance.OnSettingChanged -= OnSettingChangeHandler;
    }


    private void OnSettingChangeHandler()
    {
        if (!SettingManager.Instance.IsMusicOff)
        {
            if (!BGMAudioSource.isPlaying)
            {
                // With no clip (PlayBGM returned early while music was off, or StopCurrentBGM
                // cleared it), the stored name is loaded again. Otherwise the kept clip resumes.
                if (BGMAudioSource.clip == null)
                {
                    if (!string.IsNullOrEmpty(musicName))
                    {
                        PlayBGM(musicName);
                    }
                }
                else
                {
                    BGMAudioSource.Play();
                }
            }
        }
        else
        {
            BGMAudioSource.Stop();
        }
    }

    void Update()
    {
        UpdateSounds();
    }

    private void UpdateSounds()
    {
        if (saPair.Count == 0)
            return;
        deleteSA.Clear();
        var enumerator = saPair.GetEnumerator();
        // Finished sources are collected first and removed after the loop, because removing from a
        // dictionary while enumerating it invalidates the enumerator.
        while (enumerator.MoveNext())
        {
            if (!enumerator.Current.Value.isPlaying)
            {
                Destroy(enumerator.Current.Value);
                deleteSA.Add(enumerator.Current.Key);
            }
        }
        var denumerator = deleteSA.GetEnumerator();
        while (denumerator.MoveNext())
        {
            saPair.Remove(denumerator.Current);
        }
    }

    public void StopAndPlaySound(string soundName)
    {
        StopSound(soundName);
        PlaySound(soundName);
    }

    public void PlaySound(string soundName, bool isLoop = false)
    {
        if (SettingManager.Instance.IsSFXOff)
            return;

        // A name that is still playing is ignored, so a looping effect must be stopped with
        // StopSound before it can start again.
        if (saPair.ContainsKey(soundName))
            return;
        if (ConfigManager.inst.DB_Audio == null)
            return;
        UnityEngine.AudioClip ac = null;
        if (!audioCache.TryGetObject(soundName, out ac))
        {
            AudioData audioData = ConfigManager.inst.DB_Audio.GetData(soundName);
            if (audioData == null)
                return;
            ac = AssetManager.Instance.HandyLoad(audioData.fullname) as UnityEngine.AudioClip;
            if (ac == null)
            {
                return;
            }
            audioCache.AddObject(soundName, ac);
        }
        AudioSource asrc = gameObject.AddComponent<AudioSource>();
        asrc.clip = ac;
        asrc.loop = isLoop;
        asrc.Play();

        saPair.Add(soundName, asrc);
    }

    public void StopSound(string soundName)
    {
        AudioSource asrc = null;
        if (saPair.TryGetValue(soundName, out asrc))
        {
            asrc.Stop();
            UnityEngine.Object.Destroy(saPair[soundName]);
            saPair.Remove(soundName);
        }
    }

    public void PlayBGM(string bgmName)
    {
        musicName = bgmName;
        if (SettingManager.Instance.IsMusicOff)
        {
            return;
        }

        if (null == BGMAudioSource)
            throw new ArgumentException("lost of audio source for bgm");

        AudioData ad = ConfigManager.inst.DB_Audio.GetData(bgmName);
        if (ad == null)
            return;

        // The callback may run after this object is destroyed, hence the BGMAudioSource check. The
        // previous music asset is unloaded only after the new clip has started.
        AssetManager.Instance.LoadAsync(ad.fullname, (obj, ret) =>
        {
            if (ret && BGMAudioSource)
            {
                BGMAudioSource.clip = obj as UnityEngine.AudioClip;
                BGMAudioSource.Play();

                if (oldBGM != null) {
                    AssetManager.Instance.UnLoadAsset(oldBGM);
                }
                oldBGM = ad.fullname;
            }
        });
    }

    private string oldBGM;

    /// <summary>
    /// Clearing the clip makes a later settings change reload musicName instead of resuming this
    /// clip.
    /// </summary>
    public void StopCurrentBGM()
    {
        BGMAudioSource.Stop();
        BGMAudioSource.clip = null;
    }
}
