/*
 * Ties a playing sound's GameObject to its bundle: on destroy it drops the reference Play took and
 * unregisters the clip.
 */
using UnityEngine;

public class SoundAssetItem : MonoBehaviour
{
    private AssetBundleLoader _loader;
    private SoundClip _clip;

    private void Awake()
    {

    }

    public void Init(SoundClip clip,AssetBundleLoader loader)
    {
        _clip = clip;
        _loader = loader;
    }   

    private void OnDestroy()
    {
        _loader.DeReference();
        SoundMgr.Instance.RemoveClip(_clip);
    }
}
