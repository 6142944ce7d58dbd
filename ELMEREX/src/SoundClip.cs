/*
 * One playback of a configured sound. Play takes a reference on the sound's bundle, builds a
 * temporary GameObject with an AudioSource, and uses a DOTween sequence to start it after the
 * configured delay, fading in if set. The object's SoundAssetItem releases the bundle and
 * unregisters the clip from SoundMgr when the object is destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class SoundClip
{
    private static int _gid = 0;
    private int _guid;
    private AudioClip _clip;
    private SoundType _type;

    public int Id;
    public AudioSource AudioSrc;
    public config_sound Table;

    private float _volume;

    public int Guide { get { return _guid; } }
    public SoundType Type { get { return _type; } }
    public AudioClip Clip { get { return _clip; } }
    public float Volume { get { return _volume; } }

    Sequence _sequence;
    public SoundClip(int id, SoundType type)
    {
        // Pre-increment from a shared counter gives each instance a distinct id, starting at 1,
        // which SoundMgr.RemoveClip matches on.
        _guid = ++_gid;
        _type = type;
        Id = id;
        Table = Data.GetSound(id);
        _sequence = DOTween.Sequence();
    }

    public void Play(float volume)
    {
        // The bundle path is the configured folder path joined to the sound name.
        AssetBundleLoader loader = ResourceManager.Instance.GetLoader(Table.FullPathName + Table.Name);
        loader.MarkAutoGC(true);
        loader.OnReference();
        _clip = loader.LoadAudioClip(Table.Name);
        _volume = volume;

        GameObject tempGO = new GameObject(Table.Name);
        AudioSrc = tempGO.AddComponent<AudioSource>();
        SoundAssetItem ds = tempGO.AddComponent<SoundAssetItem>();
        ds.Init(this, loader);
        _sequence = DOTween.Sequence();
        if (Table.Delay > 0)
        {
            _sequence.AppendInterval(Table.Delay);
        }

        _sequence.AppendCallback(() =>
        {
            AudioSrc.clip = _clip;
            AudioSrc.volume = volume;
            AudioSrc.loop = Table.IsLoop;
            AudioSrc.Play();
            if(Table.FadeInTime > 0.01f)
            {
                AudioSrc.volume = 0;
                // Volume is the value passed to Play, so the fade rises from 0 to it over
                // FadeInTime.
                AudioSrc.DOFade(Volume, Table.FadeInTime);
            }
            if (!Table.IsLoop)
            {
                // One-shots destroy themselves after the clip length plus fade time, counted from
                // when the callback runs, after any delay.
                Object.Destroy(tempGO, Clip.length + Table.FadeInTime);
            }
        });
    }



    /// <summary>
    /// Looping sounds, and sounds whose delayed start has not run yet, are destroyed here.
    /// Other one-shots rely on the timed Destroy in Play.
    /// </summary>
    public void Stop()
    {
        bool pending = _sequence.IsActive();
        // Killing first keeps a pending start callback from playing the sound after Stop.
        _sequence.Kill();
        AudioSrc.Stop();
        if (Table.IsLoop || pending)
        {
            Object.Destroy(AudioSrc.gameObject);
        }
    }
}
