/*
 * When a guide step begins, either mounts a loaded asset under an object found by name or hides
 * that object. Init reads a state, a mount path, an optional asset path and an optional run of
 * three, six or nine floats for local position, rotation and scale. The finish hook marks the
 * action done.
 */
using System;
using UnityEngine;

public class LoadAction : GuideActionBase
{
    private bool _isFinished;
    private string _assetPath;
    private string _mount;
    private Vector3 _pos;
    private Vector3 _rot;
    private Vector3 _scal;
    private int _state;

    #region 接口方法
    public override void Init(params object[] ars)
    {
        // At least two arguments are required. State 1 loads the asset, and any other value hides
        // the mount.
        _state = Convert.ToInt32(ars[0]);
        _mount = ars[1].ToString();
        if (ars.Length > 2)
        {
            _assetPath = ars[2].ToString();
        }

        // These defaults stay in place unless the extra float count is exactly 3, 6 or 9. Example:
        // 9 arguments leave 6 extras, so position and rotation are set and scale stays one.
        _pos = Vector3.zero;
        _rot = Vector3.zero;
        _scal = Vector3.one;
        if (ars.Length - 3 == 3)
        {
            _pos.x = Convert.ToSingle(ars[3]);
            _pos.y = Convert.ToSingle(ars[4]);
            _pos.z = Convert.ToSingle(ars[5]);
        }
        else if (ars.Length - 3 == 6)
        {
            _pos.x = Convert.ToSingle(ars[3]);
            _pos.y = Convert.ToSingle(ars[4]);
            _pos.z = Convert.ToSingle(ars[5]);
            _rot.x = Convert.ToSingle(ars[6]);
            _rot.y = Convert.ToSingle(ars[7]);
            _rot.z = Convert.ToSingle(ars[8]);
        }
        else if (ars.Length - 3 == 9)
        {
            _pos.x = Convert.ToSingle(ars[3]);
            _pos.y = Convert.ToSingle(ars[4]);
            _pos.z = Convert.ToSingle(ars[5]);
            _rot.x = Convert.ToSingle(ars[6]);
            _rot.y = Convert.ToSingle(ars[7]);
            _rot.z = Convert.ToSingle(ars[8]);
            _scal.x = Convert.ToSingle(ars[9]);
            _scal.y = Convert.ToSingle(ars[10]);
            _scal.z = Convert.ToSingle(ars[11]);
        }
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    public override bool OnGuideBegin()
    {
        if (_state == 1)
        {
            GameObject moutGo = GameObject.Find(_mount);
            GameObject asset = ResourceManager.Instance.LoadGameObject(_assetPath);
            if (asset != null)
            {
                if (moutGo != null)
                {
                    // worldPositionStays is false, so the values that follow are taken relative to
                    // the mount. If the mount is not found, the asset is neither reparented nor
                    // positioned.
                    asset.transform.SetParent(moutGo.transform, false);
                    asset.transform.localPosition = _pos;
                    asset.transform.localEulerAngles = _rot;
                    asset.transform.localScale = _scal;
                }
            }
        }
        else
        {
            GameObject moutGo = GameObject.Find(_mount);
            if (moutGo != null)
            {
                moutGo.SetActive(false);
            }
        }
        return true;
    }

    public override bool OnGuideFinished()
    {
        _isFinished = true;
        return true;
    }

    #endregion
}
