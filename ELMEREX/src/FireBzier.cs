/*
 * Moves a fire along a Bezier curve built from the fire point, optional handle points, a middle
 * point and the target. LoadFireFile derives the middle point and passes everything to
 * ParamToScprit, whose base call runs ResetParams to rebuild the control point array and reset
 * speed and timers. Each UpdateLogic step raises the speed by the current acceleration, turns
 * elapsed time into a share of totalLength, and samples the curve there. It also turns a helper
 * transform toward the new point to get the rotation. PreChangeAcc switches from accV_1 to accV_2
 * once, at the first turning point of a value it samples ahead on the curve.
 */
using UnityEngine;
public class FireBzier : FireBase
{
    public FireBzierParams param;
    public Transform MidFacePoint;
    /// <summary>
    /// Optional handle transforms between the fire point and the middle point; LastFacePoint holds
    /// the ones between the middle point and the target.
    /// </summary>
    public Transform[] PreFacePoint = new Transform[] { };
    public Transform[] LastFacePoint = new Transform[] { };
    public float accV_1 = 100;
    public float accV_2 = 150;
    public float totalLength = 200;
    public float oriSpeed = 100;
    private float curSpeed = 1;
    public float midPointLength = 5;

    /// <summary>
    /// Curve control points, rebuilt by ResetParams in the order fire point, PreFacePoint, middle
    /// point, LastFacePoint, target.
    /// </summary>
    private Vector3[] FacePoint_1;
    private float curLength;
    private float curAccerlate;
    private bool _changeAcce;
    private Transform moveGo;
    private Vector3 rotateVect;
    private Quaternion lastRotate;
    private Vector3 midDir;
    private float timer;
    private float curAngle;
    private int _state;
    private float lastTime;
    private float deltaTime;
    private float las_des_rot;
    private float des_rot;
    private float quaterionX;
    private float quaterionY;
    private float quaterionZ;
    private float speed;
    private float length;
    private float present;
    private float angle;
    private float lastAngle = -1;
    /// <summary>
    /// Field initialisers run before this body, so in the editor a new cube always becomes the
    /// middle handle.
    /// </summary>
    public FireBzier(bool _ed = false):base(_ed)
    {
        if (_editor)
        {
            if (MidFacePoint == null)
            {
                MidFacePoint = FireType._instance.CreatePrimtiveCube().transform;
                MidFacePoint.name = "Point_mid";
            }
        }
    }

    protected override PosAndRot UpdateLogic(float delta)
    {
        // A missing curve, or a target left at the zero vector, leaves nothing to follow, so the
        // fire ends at once.
        if (FacePoint_1 == null || FacePoint_1.Length == 0 || FacePoint_1[FacePoint_1.Length-1] == Vector3.zero)
        {
            Dispose(true);
            ResetParams();
            return defaultPAR;
        }
        deltaTime = delta;
        lastTime = Time.realtimeSinceStartup;
        timer += deltaTime;
        PreChangeAcc(deltaTime);
        // Distance is the current speed times the total elapsed time, not a sum of per-step
        // distances. Example: oriSpeed 100, accV_1 100, totalLength 200 and delta 0.1 give speed
        // 110, length 11 and progress 0.055 on the first step.
        curSpeed += curAccerlate * deltaTime;
        curLength = curSpeed * timer;
        curPresent = curLength / totalLength;
        if (curPresent > 1)
            curPresent = 1;
        Vector3 pos = Bezier.CommonBezierCurve(FacePoint_1, curPresent);
        lastPresent = curPresent;
        // The final point is still returned on the ending step, after the fire has been ended and
        // reset.
        if (curPresent >= 1)
        {
            Dispose(true);
            ResetParams();
        }
        // The helper transform is turned to face the new point, and its rotation is returned with
        // the position; StartFire must have created it.
        moveGo.LookAt(pos);
        valuePAR.pos = pos;
        valuePAR.rot = moveGo.rotation;
        return valuePAR;
    }

    /// <summary>
    /// Predicts the next step's progress, samples Bezier.CheckBezierTopPoint there and compares the
    /// result with the previous sample. The first call only records a value, because lastAngle
    /// starts at -1. The next call with a positive previous value picks state 2 if the value fell
    /// and state 1 otherwise. After that, acceleration switches to accV_2 when the trend reverses,
    /// for example a drop in state 1. _changeAcce then makes this a no-op until ResetParams.
    /// </summary>
    private void PreChangeAcc(float deltaTime)
    {
        if (_changeAcce)
            return;
        speed = curSpeed + curAccerlate * deltaTime;
        length = speed * timer;
        present = length / totalLength;
        angle = Bezier.CheckBezierTopPoint(FacePoint_1, present, false);
        if (_state > 0)
        {
            if (_state == 1)
            {
                if (angle < lastAngle)
                {
                    curAccerlate = accV_2;
                    _changeAcce = true;
                }
            }
            else
            {
                if (angle > lastAngle)
                {
                    curAccerlate = accV_2;
                    _changeAcce = true;
                }
            }
        }
        else
        {
            if (lastAngle > 0)
            {
                if (angle < lastAngle)
                {
                    _state = 2;
                }
                else
                {
                    _state = 1;
                }
            }
        }
        lastAngle = angle;
    }

    /// <summary>
    /// Restores speed, acceleration and the turning-point detector to their starting values, then
    /// rebuilds the control points.
    /// </summary>
    public override void ResetParams()
    {
        base.ResetParams();
        timer = 0;
        _changeAcce = false;
        curSpeed = oriSpeed;
        curAccerlate = accV_1;
        lastTime = Time.realtimeSinceStartup;
        lastAngle = -1;
        curAngle = -1;
        _state = 0;
        // With more than five control points the rebuild is skipped and the previous array is
        // kept.
        if (3 + PreFacePoint.Length + LastFacePoint.Length > 5)
        {
            return;
        }
        int index = 0;
        FacePoint_1 = new Vector3[3 + PreFacePoint.Length + LastFacePoint.Length];

        FacePoint_1[index] = firePointPos;
        if (PreFacePoint.Length > 0)
        {
            index++;
            for (int i = 0; i < PreFacePoint.Length; i++)
            {
                index += i;
                FacePoint_1[index] = PreFacePoint[i].position;
            }
        }
        index++;
        FacePoint_1[index] = midPointPos;
        // The middle handle, if there is one, is placed on the middle control point.
        if (MidFacePoint != null)
            MidFacePoint.position = FacePoint_1[index];

        if (LastFacePoint.Length > 0)
        {
            index++;
            for (int i = 0; i < LastFacePoint.Length; i++)
            {
                index += i;
                FacePoint_1[index] = LastFacePoint[i].position;
            }
        }
        index++;
        FacePoint_1[index] = lastPoint;
    }

    public override void StartFire()
    {
        if (moveGo == null)
        {
            // Helper transform used only for its LookAt rotation; it is created on the first start
            // and again after Dispose has destroyed it.
            moveGo = new GameObject().transform;
        }

        base.StartFire();
    }

    public override void ScpritToParam()
    {
        if (param == null)
        {
            param = new FireBzierParams();
        }
        param.accV_1 = accV_1;
        param.accV_2 = accV_2;
        param.totalLength = totalLength;
        param.oriSpeed = oriSpeed;
        param.midPointLength = midPointLength;
        param.firePointPos = firePointPos;
        param.firePointRot = fireRotation;
        param.firePointInWorld = firePointInWorld;
        // Missing handle transforms are saved as the zero vector.
        Vector3[] poss = new Vector3[PreFacePoint.Length];
        for (int i = 0; i < PreFacePoint.Length; i++)
        {
            if(PreFacePoint[i] != null)
            {
                poss[i] = PreFacePoint[i].position;
            }
            else
            {
                poss[i] = Vector3.zero;
            }
        }
        param.prePointPos = poss;

        poss = new Vector3[LastFacePoint.Length];
        for (int i = 0; i < LastFacePoint.Length; i++)
        {
            if (LastFacePoint[i] != null)
            {
                poss[i] = LastFacePoint[i].position;
            }
            else
            {
                poss[i] = Vector3.zero;
            }
        }
        param.lastPointPos = poss;
    }

    /// <summary>
    /// Requires param to be loaded first. Old handle objects are destroyed and one new cube is
    /// created per saved position. The base call then stores the points and runs ResetParams, which
    /// builds the curve from these new handles.
    /// </summary>
    public override void ParamToScprit(Vector3 firePoint, Vector3 midPos,Vector3 _lastPoint, Vector3 fireRot)
    {
        accV_1 = param.accV_1;
        accV_2 = param.accV_2;
        totalLength = param.totalLength;
        oriSpeed = param.oriSpeed;
        midPointLength = param.midPointLength;
        firePointInWorld = param.firePointInWorld;
        for (int i = 0; i < PreFacePoint.Length; i++)
        {
            if (PreFacePoint[i] != null)
                UnityEngine.Object.Destroy(PreFacePoint[i].gameObject);
        }
        PreFacePoint = new Transform[param.prePointPos.Length];
        for (int i = 0; i < PreFacePoint.Length; i++)
        {
            PreFacePoint[i] = FireType._instance.CreatePrimtiveCube().transform;
            PreFacePoint[i].position = param.prePointPos[i];
        }

        for (int i = 0; i < LastFacePoint.Length; i++)
        {
            if (LastFacePoint[i] != null)
                UnityEngine.Object.Destroy(LastFacePoint[i].gameObject);
        }
        LastFacePoint = new Transform[param.lastPointPos.Length];
        for (int i = 0; i < LastFacePoint.Length; i++)
        {
            LastFacePoint[i] = FireType._instance.CreatePrimtiveCube().transform;
            LastFacePoint[i].position = param.lastPointPos[i];
        }
        midPointPos = midPos;
        base.ParamToScprit(firePoint, midPos, _lastPoint, fireRot);
    }

    /// <summary>
    /// Inserts a new cube at index and shifts entries at or after it up by one. Example: with two
    /// points and index 1, the old points land at 0 and 2 and the cube at 1. An index equal to the
    /// length appends.
    /// </summary>
    public void AddPoint(bool _pre,int index)
    {
        GameObject go = FireType._instance.CreatePrimtiveCube();
        Transform[] last;
        int space = 0;
        if (_pre)
        {
            last = new Transform[PreFacePoint.Length + 1];
            for (int i = 0; i < PreFacePoint.Length; i++)
            {
                if (i == index)
                    space = 1;
                last[i + space] = PreFacePoint[i];
            }
            last[index] = go.transform;
            PreFacePoint = last;
        }
        else
        {
            last = new Transform[LastFacePoint.Length + 1];
            for (int i = 0; i < LastFacePoint.Length; i++)
            {
                if (i == index)
                    space = 1;
                last[i + space] = LastFacePoint[i];
            }
            last[index] = go.transform;
            LastFacePoint = last;
        }
    }

    /// <summary>
    /// Destroys the handle at index immediately and copies the rest down. Example: with three
    /// points and index 1, old 0 and old 2 become new 0 and 1.
    /// </summary>
    public void RemovePoint(bool _pre, int index)
    {
        Transform[] last;
        int space = 0;
        if (_pre)
        {
            last = new Transform[PreFacePoint.Length-1];
            UnityEngine.Object.DestroyImmediate(PreFacePoint[index].gameObject);
            if (last.Length > 0)
            {
                for (int i = 0; i < last.Length; i++)
                {
                    if (i == index)
                        space = 1;
                    last[i] = PreFacePoint[i + space];
                }
            }
            PreFacePoint = last;
        }
        else
        {
            last = new Transform[LastFacePoint.Length - 1];
            UnityEngine.Object.DestroyImmediate(LastFacePoint[index].gameObject);
            if (last.Length > 0)
            {
                for (int i = 0; i < last.Length; i++)
                {
                    if (i == index)
                        space = 1;
                    last[i] = LastFacePoint[i + space];
                }
            }
            LastFacePoint = last;
        }
    }

    public override void LoadFireFile(string value, Vector3 targetPos, Transform reference)
    {
        param = JsonUtility.FromJson<FireBzierParams>(value);
        // The two fixed directions sum to (0, 1, -1), normalised to about (0, 0.707, -0.707). Only
        // the target's x, halved, tilts this sideways. The result's y and z are scaled by
        // midPointLength while x is not. Example: target x 0 and midPointLength 5 give a middle
        // point near (0, 3.54, -3.54).
        Vector3 vector3_RightBottom_To_FrontTop = new Vector3(0, 1, 0);
        Vector3 vector3_FrontBottom_To_BackTop = new Vector3(0, 0, -1);
        Vector3 normalRightDir = Vector3.Normalize(vector3_RightBottom_To_FrontTop + vector3_FrontBottom_To_BackTop);
        Vector3 normalFaceToTargetDir = Vector3.Normalize(new Vector3(targetPos.x * 0.5f, normalRightDir.y, normalRightDir.z));
        Vector3 midPos = new Vector3(normalFaceToTargetDir.x, normalFaceToTargetDir.y * param.midPointLength, normalFaceToTargetDir.z * param.midPointLength);

        Vector3 firepoint = param.firePointPos;
        Vector3 fireRot = param.firePointRot;
        // Saved fire points are local to reference unless marked as world; the rotation offset is
        // added to the reference's Euler angles component by component.
        if (!param.firePointInWorld)
        {
            firepoint = reference.TransformPoint(param.firePointPos);
            fireRot = reference.rotation.eulerAngles + param.firePointRot;
        }
        desRotation = new Vector3(180, 180, 0);
        ParamToScprit(firepoint, midPos, targetPos,fireRot);
    }

    public override void Dispose(bool _callBack = true)
    {
        base.Dispose(_callBack);
        // Outside the editor the handle cubes are destroyed with the fire; the helper transform is
        // destroyed in both modes.
        if (!_editor)
        {
            if (MidFacePoint != null)
                GameObject.Destroy(MidFacePoint.gameObject);
            for (int i = 0; i < PreFacePoint.Length; i++)
            {
                if (PreFacePoint[i] != null)
                    GameObject.Destroy(PreFacePoint[i].gameObject);
            }
            for (int i = 0; i < LastFacePoint.Length; i++)
            {
                if (LastFacePoint[i] != null)
                    GameObject.Destroy(LastFacePoint[i].gameObject);
            }
        }
        if (moveGo != null)
            GameObject.Destroy(moveGo.gameObject);
    }
}

/// <summary>
/// Data parsed from JSON by LoadFireFile and filled from the live fields by ScpritToParam; the two
/// arrays hold world positions of the handle cubes.
/// </summary>
public class FireBzierParams
{
    public float accV_1;
    public float accV_2;
    public float totalLength;
    public float oriSpeed;
    public float midPointLength;
    public Vector3 firePointPos;
    public Vector3 firePointRot;
    public bool firePointInWorld;
    public Vector3[] prePointPos;
    public Vector3[] lastPointPos;
}
