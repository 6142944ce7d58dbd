/*
 * Ties a GameObject's lifetime to an AssetBundleLoader reference: Init adds one reference, and
 * destroying the object releases it.
 */
using UnityEngine;

public class MaterialAssetItem : MonoBehaviour
{
    private AssetBundleLoader _belong;

    public void Init(AssetBundleLoader belong)
    {
        _belong = belong;
        _belong.OnReference();
    }

    void OnDestroy()
    {
        if(_belong!=null)
            _belong.DeReference();
    }
}
