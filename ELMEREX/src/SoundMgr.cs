/*
 * Plays background music and sound effects as SoundClip objects and keeps the ones started through
 * it in a list, so volume changes and stop calls reach them. Init, or Start in the FireTest scene,
 * adds the AudioListener and publishes Instance; a clip leaves the list only when its GameObject
 * is destroyed and SoundAssetItem calls RemoveClip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class SoundMgr : MonoBehaviour
{
    public const int MaxCount = 10;
    public static SoundMgr Instance;

    List<SoundClip> _clips = new List<SoundClip>();
    private bool _enableBgm;
    private bool _enableSFX;
    private float _bgmVolume;
    private float _fxVolume;

    public bool EnableBGM
    {
        get { return _enableBgm; }
        set
        {
            // Enabling sets music volume to full rather than restoring a previous level; both the
            // volume and the flag are written to Data.Setting.
            if (value)
            {
                _bgmVolume = 1;
            }
            else
            {
                _bgmVolume = 0;
            }
            Data.Setting._bgmVolume = _bgmVolume;
            Data.Setting._bgmEnabled = value;
            SetBgmVolume();
            _enableBgm = value;
        }
    }

    public bool EnableSFX
    {
        get { return _enableSFX; }
        set
        {
            if (value)
            {
                // Enabling restores the stored effect volume; unlike EnableBGM, nothing is written
                // back to Data.Setting.
                _fxVolume = Data.Setting._soundFxVolume;

            }
            else
            {
                _fxVolume = 0;
            }
            SetFXVolume();
            _enableSFX = value;
        }
    }

    public float BgmVolume
    {
        get { return _bgmVolume; }
        set
        {
            // Clamped to 0..1 and applied to playing music, e.g. 1.5 becomes 1.
            _bgmVolume = Mathf.Clamp01(value);
            SetBgmVolume();
        }
    }

    public float FXVolume
    {
        get { return _fxVolume; }
        set
        {
            _fxVolume = Mathf.Clamp01(value);
            SetFXVolume();
        }
    }

    private void Start()
    {
        // Only in this scene does Start set up the listener and Instance, with both volumes at
        // full; elsewhere Init must be called.
        if (SceneManager.GetActiveScene().name == "FireTest")
        {
            gameObject.AddComponent<AudioListener>();
            Instance = this;
            _bgmVolume = 1;
            _fxVolume = 1;
        }
    }

    public void RemoveClip(SoundClip clip)
    {
        SoundClip target = null;
        for (int i = 0; i < _clips.Count; i++)
        {
            // Matched by Guide, so only this SoundClip is removed even when others share its sound
            // id.
            if (_clips[i].Guide == clip.Guide)
            {
                target = _clips[i];
                break;
            }
        }

        if (target != null)
        {
            _clips.Remove(target);
        }
    }

    public void Init()
    {
        gameObject.AddComponent<AudioListener>();
        Instance = this;
        _bgmVolume = Data.Setting._bgmVolume;
        _fxVolume = Data.Setting._soundFxVolume;
    }

    public bool IsPlaying(int soundId)
    {
        for (int i = 0; i < _clips.Count; i++)
        {
            // Counts any registered clip, including one still waiting out its delay.
            if (_clips[i].Table.ID == soundId)
            {
                return true;
            }
        }

        return false;
    }

    public SoundClip GetClip(int soundId, SoundType type)
    {
        // The clip is neither registered nor played.
        SoundClip clip = new SoundClip(soundId, type);
        return clip;
    }

    public void PlaySoundEffect(int soundId)
    {
        // Checks the stored setting, not EnableSFX, and skips ids missing from Data.Sounds.
        if (!Data.Setting._soundFxEnabled)
        {
            return;
        }
        if (!Data.Sounds.ContainsKey(soundId))
        {
            return;
        }

        SoundClip sound = new SoundClip(soundId, SoundType.EFFECT);
        _clips.Add(sound);
        sound.Play(_fxVolume);
    }

    public void PlayBgMusic(int soundId)
    {
        config_sound tSound = Data.GetSound(soundId);
        if (tSound == null)
        {
            return;
        }

        // Stops every music clip first, so one background track plays at a time;
        // PlayBgMusicAdditively skips this step.
        StopMusic(0);

        SoundClip clip = new SoundClip(soundId, SoundType.MUSIC);
        _clips.Add(clip);
        clip.Play(_bgmVolume);
    }

    public void PlayBgMusicAdditively(int soundId)
    {
        config_sound tSound = Data.GetSound(soundId);
        if (tSound == null)
        {
            return;
        }
        SoundClip clip = new SoundClip(soundId, SoundType.MUSIC);
        _clips.Add(clip);
        clip.Play(_bgmVolume);
    }

    private void SetBgmVolume()
    {
        for (int i = 0; i < _clips.Count; i++)
        {
            if (_clips[i].Type == SoundType.MUSIC)
            {
                _clips[i].AudioSrc.volume = _bgmVolume;
            }
        }
    }

    private void SetFXVolume()
    {
        for (int i = 0; i < _clips.Count; i++)
        {
            if (_clips[i].Type == SoundType.EFFECT)
            {
                _clips[i].AudioSrc.volume = _fxVolume;
            }

        }
    }

    public void StopMusic(int soundId = 0)
    {
        // Zero or a negative id stops all music; otherwise only music clips with that id stop.
        if (soundId <= 0)
        {
            for (int i = 0; i < _clips.Count; i++)
            {
                if (_clips[i].Type == SoundType.MUSIC)
                {
                    // Stop does not remove the clip; the list shrinks only when the object's
                    // OnDestroy calls RemoveClip, so this loop's indices stay valid.
                    _clips[i].Stop();
                }
            }
        }
        else
        {
            for (int i = 0; i < _clips.Count; i++)
            {
                if (_clips[i].Type == SoundType.MUSIC && _clips[i].Id == soundId)
                {
                    _clips[i].Stop();
                }
            }
        }
    }

    public void StopEff(int soundId)
    {
        for (int i = 0; i < _clips.Count; i++)
        {
            if (_clips[i].Type == SoundType.EFFECT && _clips[i].Id == soundId)
            {
                _clips[i].Stop();
            }
        }
    }

    public void StopAll()
    {
        for (int i = 0; i < _clips.Count; i++)
        {
            _clips[i].Stop();
        }
    }

    void Update()
    {

    }

    private void OnDestroy()
    {
    }
}
