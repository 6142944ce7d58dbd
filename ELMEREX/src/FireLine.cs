/*
 * Moves a fire along a DOTween path through waypoints that start at the fire point. LoadFireFile
 * parses JSON params, and ParamToScprit turns the saved waypoints into editor cubes or, at
 * runtime, into world positions. StartFire kills any running tween and starts a new DOPath on a
 * helper transform, and each UpdateLogic call returns that transform's pose. Tween completion sets
 * progress to 1, and waypoint changes are forwarded to fireCallBack.
 */
using UnityEngine;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening;

public class FireLine : FireBase, UnityEngine.ISerializationCallbackReceiver
{
    public FireLineParams param;
    public Transform[] allPath = new Transform[] { };
    /// <summary>
    /// The running path tween, killed and replaced on each StartFire.
    /// </summary>
    TweenerCore<Vector3, Path, PathOptions> path;

    /// <summary>
    /// World positions the tween visits, with the fire point at index 0.
    /// </summary>
    private Vector3[] allWayPoint = new Vector3[] { };
    public float duration;
    public PathType pathType;
    public OrientType orientType;
    public float lookAhead;
    public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    private Transform moveGo;
    public FireLine(bool _ed = false) : base(_ed)
    {
    }

    protected override PosAndRot UpdateLogic(float delta)
    {
        // Without a running tween, or once it has completed, the default pose is returned.
        if (path == null || (path != null && path.IsComplete()))
        {
            return defaultPAR;
        }
        // When progress has reached 1, the fire is ended and reset, and the last waypoint is
        // returned as the final position.
        if (curPresent >= 1)
        {
            Dispose(true);
            ResetParams();
            valuePAR.pos = allWayPoint[allWayPoint.Length - 1];
            valuePAR.rot = moveGo.rotation;
            return valuePAR;
        }
        curRotation = moveGo.rotation.eulerAngles;
        valuePAR.pos = moveGo.position;
        valuePAR.rot = moveGo.rotation;
        return valuePAR;
    }

    public override void StartFire()
    {
        base.StartFire();
        if (_editor)
        {
            // In the editor the waypoints are rebuilt from the live cube positions, so moved cubes
            // take effect on the next start.
            if(allPath != null && allPath.Length > 0)
            {
                allWayPoint = new Vector3[allPath.Length + 1];
                allWayPoint[0] = firePointPos;
                for (int i = 0; i < allPath.Length; i++)
                {
                    allWayPoint[i + 1] = allPath[i].position;
                }
            }
        }

        // Kill(false) stops the old tween without jumping it to its end.
        if (path != null)
            path.Kill(false);
        if (moveGo == null)
        {
            moveGo = new GameObject().transform;
        }

        // Requires allWayPoint to hold at least the start point. The tween uses Full3D mode and
        // path resolution 10, eases by curve, and reports each reached waypoint index to
        // fireCallBack.
        moveGo.position = allWayPoint[0];
        moveGo.rotation = Quaternion.Euler(FireRotation);
        path = moveGo.DOPath(allWayPoint, duration, pathType, PathMode.Full3D, 10).SetEase(curve).OnComplete(()=> {
            curPresent = 1;
        }).OnWaypointChange((value) => 
        {
            if (fireCallBack != null)
            {
                fireCallBack(value);
            }
        });
        path.plugOptions.orientType = orientType;
        path.SetLookAt(lookAhead,null,null);
    }

    public override void ResetParams()
    {
        base.ResetParams();
        // Snaps the helper back to the default pose so a restart begins from the fire point.
        if (moveGo != null)
        {
            moveGo.position = defaultPAR.pos;
            moveGo.rotation = defaultPAR.rot;
        }
    }

    public override void ScpritToParam()
    {
        if (param == null)
        {
            param = new FireLineParams();
        }
        param.duration = duration;
        param.pathType = pathType;
        param.orientType = orientType;
        param.ahead = lookAhead;
        param.curve = curve;
        param.firePointPos = firePointPos;
        param.firePointRot = fireRotation;
        param.firePointInWorld = firePointInWorld;
        Vector3[] wayPoint = new Vector3[allPath.Length];
        for (int i = 0; i < allPath.Length; i++)
        {
            if (allPath[i] != null)
            {
                // Local waypoints are stored relative to FireType._instance.firePoint and
                // multiplied by its x scale; the editor branch of ParamToScprit divides by the
                // same factor. Example: x scale 2 and local (1, 0, 0) store (2, 0, 0).
                if (!firePointInWorld)
                {
                    wayPoint[i] = FireType._instance.firePoint.InverseTransformPoint(allPath[i].position);
                    wayPoint[i] *= FireType._instance.firePoint.localScale.x;
                }
                else
                {
                    wayPoint[i] = allPath[i].position;
                }
            }
            else
            {
                // Missing cubes are saved as the zero vector.
                wayPoint[i] = Vector3.zero;
            }
        }
        param.wayPoints = wayPoint;
    }

    public override void ParamToScprit(Vector3 firePoint, Vector3 midPos, Vector3 _lastPoint, Vector3 fireRot)
    {
        // Nothing is applied without loaded params. The base call runs ResetParams, which moves
        // the helper to the new default pose.
        if (param == null)
            return;
        base.ParamToScprit(firePoint, midPos, _lastPoint, fireRot);
        if (allPath != null)
        {
            for (int i = 0; i < allPath.Length; i++)
            {
                if (allPath[i] != null)
                    GameObject.Destroy(allPath[i].gameObject);
            }
        }
        if (_editor)
        {
            if (allPath != null)
            {
                for (int i = 0; i < allPath.Length; i++)
                {
                    if (allPath[i] != null)
                        GameObject.Destroy(allPath[i].gameObject);
                }
            }
            // In the editor, one cube is created per saved waypoint and converted back to world
            // space through the fire point when stored as local.
            allPath = new Transform[param.wayPoints.Length];
            for (int i = 0; i < allPath.Length; i++)
            {
                allPath[i] = FireType._instance.CreatePrimtiveCube().transform;
                if (!param.firePointInWorld)
                    allPath[i].position = FireType._instance.firePoint.TransformPoint(param.wayPoints[i] / FireType._instance.firePoint.localScale.x);
                else
                    allPath[i].position = param.wayPoints[i];
            }
        }
        else
        {
            // At runtime a temporary object at firePoint, rotated by fireRot, converts local
            // waypoints to world positions and is then destroyed; index 0 is the fire point set by
            // the base call.
            GameObject go = new GameObject();
            go.transform.position = firePoint;
            go.transform.rotation = Quaternion.Euler(fireRot);
            allWayPoint = new Vector3[param.wayPoints.Length + 1];
            allWayPoint[0] = FirePos;
            for (int i = 0; i < param.wayPoints.Length; i++)
            {
                if (!param.firePointInWorld)
                    allWayPoint[i + 1] = go.transform.TransformPoint(param.wayPoints[i]);
                else
                    allWayPoint[i + 1] = param.wayPoints[i];
            }
            GameObject.Destroy(go);
        }
        firePointInWorld = param.firePointInWorld;

        duration = param.duration;
        pathType = param.pathType;
        orientType = param.orientType;
        lookAhead = param.ahead;
        curve = param.curve;
        // Falls back to a linear 0 to 1 ease when the params hold no curve.
        if (curve == null)
        {
            curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        }
    }

    /// <summary>
    /// Inserts a new cube at index and shifts later entries up. An index equal to the length
    /// appends, so an empty list takes index 0.
    /// </summary>
    public void AddPoint(int index)
    {
        GameObject go = FireType._instance.CreatePrimtiveCube();
        Transform[] last;
        int space = 0;
        if(allPath == null)
        {
            allPath = new Transform[] { };
        }
        last = new Transform[allPath.Length + 1];
        for (int i = 0; i < allPath.Length; i++)
        {
            if (i == index)
                space = 1;
            last[i + space] = allPath[i];
        }
        last[index] = go.transform;
        allPath = last;
    }

    /// <summary>
    /// Destroys the cube at index immediately and shifts the rest down; needs at least one point.
    /// </summary>
    public void RemovePoint(int index)
    {
        Transform[] last;
        int space = 0;
        last = new Transform[allPath.Length - 1];
        UnityEngine.Object.DestroyImmediate(allPath[index].gameObject);
        if (last.Length > 0)
        {
            for (int i = 0; i < last.Length; i++)
            {
                if (i == index)
                    space = 1;
                last[i] = allPath[i + space];
            }
        }
        allPath = last;
    }

    /// <summary>
    /// The fire point is local to reference unless marked as world, and the Euler offset is added
    /// component by component; the current midPointPos is passed on unchanged.
    /// </summary>
    public override void LoadFireFile(string value, Vector3 targetPos, Transform reference)
    {
        param = JsonUtility.FromJson<FireLineParams>(value);
        Vector3 firepoint = param.firePointPos;
        Vector3 fireRot = param.firePointRot;
        if (!param.firePointInWorld)
        {
            firepoint = reference.TransformPoint(param.firePointPos);
            fireRot = reference.rotation.eulerAngles + param.firePointRot;
        }
        ParamToScprit(firepoint, midPointPos, targetPos, fireRot);

    }


    public override void Dispose(bool _callBack = true)
    {
        base.Dispose(_callBack);
        // Outside the editor the helper and the waypoint cubes are destroyed and the list is
        // emptied; the editor keeps them.
        if (!_editor)
        {
            if (moveGo != null)
                GameObject.Destroy(moveGo.gameObject);
            for (int i = 0; i < allPath.Length; i++)
            {
                if(allPath[i] != null)
                    GameObject.DestroyImmediate(allPath[i].gameObject);
            }
            allPath = new Transform[] { };
        }
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
    }
}

/// <summary>
/// JSON data for FireLine. ahead maps to lookAhead, and wayPoints holds either world positions or
/// scaled fire-point-local offsets, depending on firePointInWorld.
/// </summary>
public class FireLineParams
{
    public Vector3[] wayPoints;
    public float duration;
    public PathType pathType;
    public OrientType orientType;
    public float ahead;
    public AnimationCurve curve;
    public Vector3 firePointPos;
    public Vector3 firePointRot;
    public bool firePointInWorld;
}
