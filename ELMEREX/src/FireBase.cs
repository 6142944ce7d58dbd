/*
 * Holds the state and lifecycle shared by the fire behaviours. A fire is loaded through
 * LoadFireFile and ParamToScprit, which store the points, set the default pose and call the
 * virtual ResetParams. StartFire sets the firing flag. Update is called every frame and returns
 * the subclass's UpdateLogic result while firing, or the default pose otherwise. Dispose and
 * FireEnd clear the flag and fire the finish callback at most once.
 */
using UnityEngine;
public class FireBase
{
    protected bool _editor;

    protected Vector3 lastPoint;
    protected Vector3 firePointPos;
    protected Vector3 midPointPos;
    public bool firePointInWorld;
    protected Vector3 fireRotation;
    protected Vector3 curRotation;
    protected Vector3 desRotation;
    /// <summary>
    /// Progress of the fire; subclasses treat 1 or more as finished.
    /// </summary>
    protected float curPresent = 0;
    protected float lastPresent = 0;
    protected PosAndRot defaultPAR;
    protected PosAndRot valuePAR;
    public FireCallBack fireCallBack;
    public FinishCallBack finishCallBack;
    protected bool _firing;

    public delegate void FinishCallBack();
    public delegate void FireCallBack(object value);

    public FireBase(bool _ed = false)
    {
        _editor = _ed;
    }

    public bool _Editor { get{ return _editor; } set { _editor = value; } }

    public Vector3 FirePos { get { return firePointPos; } set { firePointPos = value; } }

    public Vector3 FireRotation { get { return fireRotation; } set { fireRotation = value; } }

    public Vector3 CurRotation { get { return curRotation; } }

    public Vector3 DesRotation { get { return desRotation; } }

    public Vector3 LastPos { get { return lastPoint; }
        // Writes are ignored outside the editor.
        set
        {
            if (_editor)
                lastPoint = value;
        }
    }

    public bool Firing { get { return _firing; } }

    public virtual void ParamToScprit(Vector3 firePoint, Vector3 midPoint,Vector3 _lastPoint,Vector3 fireRot)
    {
        firePointPos = firePoint;
        midPointPos = midPoint;
        lastPoint = _lastPoint;
        fireRotation = fireRot;
        defaultPAR.pos = firePointPos;
        defaultPAR.rot = Quaternion.Euler(fireRotation);
        ResetParams();
    }

    public virtual void StartFire()
    {
        _firing = true;
    }

    public PosAndRot Update(float delta)
    {
        if(_firing)
            return UpdateLogic(delta);
        else
            return defaultPAR;
    }

    /// <summary>
    /// In the editor the fire ends through FireEnd rather than the virtual Dispose, so overridden
    /// Dispose cleanup is skipped and editor objects survive.
    /// </summary>
    protected virtual PosAndRot UpdateLogic(float delta)
    {
        if (curPresent >= 1)
        {
            if(_editor)
                FireEnd(true);
            else
                Dispose(true);
            return defaultPAR;
        }
        return defaultPAR;
    }

    public float GetLogicPresent()
    {
        return curPresent;
    }

    public virtual void Dispose(bool _callBack = true)
    {
        FireEnd(_callBack);
    }

    /// <summary>
    /// With _callBack true the finish callback runs once and is then cleared; with false both
    /// callbacks are dropped without being called. Either way, a later call cannot invoke them
    /// again.
    /// </summary>
    protected void FireEnd(bool _callBack = true)
    {
        _firing = false;
        if (_callBack)
        {
            if (finishCallBack != null)
            {
                finishCallBack();
                finishCallBack = null;
            }
            fireCallBack = null;
        }
        else
        {
            finishCallBack = null;
            fireCallBack = null;
        }
    }

    public virtual void LoadFireFile(string value,Vector3 targetPos,Transform reference)
    {
        
    }

    public virtual void ScpritToParam()
    {

    }

    public virtual void ResetParams()
    {
        curPresent = 0;
        lastPresent = 0;
    }
}
