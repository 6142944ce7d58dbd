/*
 * Draws a line as a three-point Bezier curve from the fire point to a shell position that
 * SetCurShellPos supplies each frame. ResetParams allocates the control points and instantiates
 * the FishLine prefab's LineRenderer. Each update sets the middle point to the sum of the end
 * points and redraws the line. The fire ends and the line is destroyed once the shell position
 * stops changing between updates.
 */
using UnityEngine;

public class FireBzierLine : FireBase
{
    public Transform MidFacePoint;
    Vector3[] FacePoint_1;

    Vector3 midDir;
    private Vector3[] allPoint = new Vector3[20];
    public float midPointLength = 5;
    public LineRenderer lineRender;

    private Vector3 lastShellPos;
    private Vector3 curShellPos;
    public FireBzierLine() : base()
    {
    }

    protected override PosAndRot UpdateLogic(float delta)
    {
        if (FacePoint_1 == null || FacePoint_1.Length == 0 || FacePoint_1[FacePoint_1.Length - 1] == Vector3.zero)
        {
            return defaultPAR;
        }
        // A position unchanged since the last update ends the line; this includes a second update
        // with no new SetCurShellPos call.
        if(curShellPos == lastShellPos)
        {
            if (lineRender != null)
                GameObject.Destroy(lineRender.gameObject);
            Dispose(true);
            return defaultPAR;
        }
        lastShellPos = curShellPos;
        FacePoint_1[2] = curShellPos;
        FacePoint_1[1] = FacePoint_1[0] + FacePoint_1[2];
        for (int i = 0; i < allPoint.Length; i++)
        {
            // Samples t from 0.05 to 1 in twenty steps, so the fire point itself at t 0 is not
            // drawn.
            allPoint[i] = Bezier.CommonBezierCurve(FacePoint_1, (i + 1) * 1.0f / allPoint.Length);
        }
        lineRender.positionCount = allPoint.Length;
        lineRender.SetPositions(allPoint);
        return defaultPAR;
    }

    public override void ResetParams()
    {
        base.ResetParams();
        if (FacePoint_1 == null || FacePoint_1.Length == 0)
        {
            FacePoint_1 = new Vector3[3];
        }

        FacePoint_1[0] = firePointPos;
        if (MidFacePoint != null)
            MidFacePoint.position = FacePoint_1[1];
        FacePoint_1[1] = FacePoint_1[0] + FacePoint_1[2];
        if (lineRender == null)
        {
            lineRender = GameObject.Instantiate(Resources.Load<GameObject>("FishLine")).GetComponent<LineRenderer>();
            lineRender.gameObject.layer = 13;
        }
    }

    public override void Dispose(bool _callBack = true)
    {
        if (lineRender != null)
            GameObject.Destroy(lineRender.gameObject);
        base.Dispose(_callBack);
    }

    /// <summary>
    /// Needs ResetParams to have allocated the control points first.
    /// </summary>
    public void SetCurShellPos(Vector3 pos)
    {
        curShellPos = pos;
        FacePoint_1[2] = curShellPos;
    }
}
