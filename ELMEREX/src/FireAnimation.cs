/*
 * Runs a fire effect by playing one Animator state and using that state's normalized time on layer
 * 0 as progress. LoadFireFile parses the JSON params, finds the Animator under the shell, and
 * passes the fire point to ParamToScprit. StartFire restarts the state from its beginning. Each
 * UpdateLogic call then returns the fixed fire point and rotation until progress reaches 1, and
 * the fire ends.
 */
using UnityEngine;
public class FireAnimation : FireBase, UnityEngine.ISerializationCallbackReceiver
{
    public FireAnimationParams param;
    public Animator animator;
    public string animationName;
    private AnimatorStateInfo asi;
    public FireAnimation(bool _ed = false) : base(_ed)
    {
    }

    /// <summary>
    /// Progress is tested before it is refreshed, so the fire ends on the call after normalizedTime
    /// reaches 1. With no Animator, progress is forced to 1.1 so the next call ends the fire.
    /// </summary>
    protected override PosAndRot UpdateLogic(float delta)
    {
        if (curPresent >= 1)
        {
            Dispose(true);
            ResetParams();
            return defaultPAR;
        }
        if (animator != null)
        {
            curPresent = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
        else
        {
            curPresent = 1.1f;
        }
        valuePAR.pos = FirePos;
        valuePAR.rot = Quaternion.Euler(fireRotation);
        return valuePAR;
    }

    public override void StartFire()
    {
        base.StartFire();
        if (animator != null && !string.IsNullOrEmpty(animationName))
        {
            animator.Play(animationName, 0, 0f);
        }
        else
        {
            // Without an Animator or a state name there is nothing to play, so progress is set
            // past 1 and the first update ends the fire.
            curPresent = 1.1f;
        }
    }

    public override void ResetParams()
    {
        base.ResetParams();
    }

    public override void ScpritToParam()
    {
        if (param == null)
        {
            param = new FireAnimationParams();
        }
        param.firePointPos = firePointPos;
        param.firePointRot = fireRotation;
        param.firePointInWorld = firePointInWorld;
        param.animationName = animationName;
    }

    public override void ParamToScprit(Vector3 firePoint, Vector3 midPos, Vector3 _lastPoint, Vector3 fireRot)
    {
        // Without loaded params nothing is applied, and the base fire point is not set either.
        if (param == null)
            return;
        base.ParamToScprit(firePoint, midPos, _lastPoint, fireRot);
        animationName = param.animationName;
        firePointInWorld = param.firePointInWorld;
    }

    public override void LoadFireFile(string value, Vector3 targetPos, Transform reference)
    {
        param = JsonUtility.FromJson<FireAnimationParams>(value);
        Vector3 firepoint = param.firePointPos;
        Vector3 fireRot = param.firePointRot;
        if (!param.firePointInWorld)
        {
            firepoint = reference.TransformPoint(param.firePointPos);
            fireRot = reference.rotation.eulerAngles + param.firePointRot;
        }
        // The Animator is looked up again in the shell's children on every load, or cleared when
        // there is no shell.
        if (FireType._instance.shell != null)
            animator = FireType._instance.shell.GetComponentInChildren<Animator>();
        else
            animator = null;
        ParamToScprit(firepoint, midPointPos, targetPos, fireRot);
    }

    public override void Dispose(bool _callBack = true)
    {
        base.Dispose(_callBack);
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
    }
}

public class FireAnimationParams
{
    public string animationName;
    public Vector3 firePointPos;
    public Vector3 firePointRot;
    public bool firePointInWorld;
}
