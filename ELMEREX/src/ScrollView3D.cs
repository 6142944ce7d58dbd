/*
 * Lays out a 3D row or grid of cloned cells under Parent and scrolls it horizontally by dragging,
 * springing back when the content passes its limits. Init positions and names the cells and places
 * an optional end object and a RightPoint marker at the content's far edge. InitData must then be
 * called with a camera; it computes the world-space left and right limits and enables dragging.
 * OnDrag moves this transform freely, and OnDragEnd calls ScrollBack, which tweens MoveObj so that
 * OriPoint or RightPoint returns inside the limits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using ELMEREX;

public class ScrollView3D : MonoBehaviour
{
    public enum Direction
    {
        LeftToRight,
        RightToLeft
    }

    public Direction direction;
    public Transform OriPoint;
    Transform RightPoint;
    Queue<float> frameLengthSpeedList = new Queue<float>();
    [HideInInspector]
    public float leftMaxPos;
    [HideInInspector]
    public float rightMaxPos;
    [HideInInspector]
    public float leftViewMaxPos;
    [HideInInspector]
    public float rightViewMaxPos;
    [HideInInspector]
    public float firstPos;
    public float cellSize;
    public float interval;
    public float viewSize;
    public int cellCount;
    public float interval_1;
    public Transform Parent;
    public Transform MoveObj;
    public Transform facePoint;
    public GameObject clone;
    public int startIndex;
    public GameObject endObj;
    public float endObjSize;
    public float realFriction;
    public int clickFrameLength;
    int curFrame;
    float realSpeed;
    bool _press;
    bool _left;
    Vector3 lastPos;
    bool _move;
    bool _canDrag;
    Tweener backTween;
    public float speed = 0.005f;


    void Start()
    {
        clone.name = startIndex + "";
        // Negating the sizes once here makes all later layout and limit math step in the opposite
        // x direction; Init reads these signed values.
        if (direction == Direction.RightToLeft)
        {
            cellSize = -cellSize;
            interval = -interval;
        }
    }

    /// <summary>
    /// 初始化每个元素 
    /// </summary>
    public void Init(int count, int row = 1)
    {
        cellCount = count;
        Transform trans = null;
        // Hides cells shown earlier, found by their numeric names starting at startIndex, so cells
        // beyond the new count stay hidden.
        for (int i = startIndex; i < startIndex + Parent.childCount; i++)
        {
            trans = Parent.Find(i + "");
            if (trans != null)
            {
                trans.gameObject.SetActive(false);
            }
        }
        trans = null;
        int m = 0;
        int n = 0;
        float x = 0;
        float z = 0;
        float cx = 0, cz = 0;
        if (clone != null)
        {
            cx = clone.transform.localPosition.x;
            cz = clone.transform.localPosition.z;
        }
        else
        {
            // Without a clone template no layout happens and MoveObj is not reset.
            return;
        }
        for (int i = 0; i < cellCount; i++)
        {
            // True only for i of 0 when startIndex is above 0. In that case the clone itself is
            // shown as the first cell and only advances the row counter.
            if (startIndex > 0 && startIndex + i == startIndex)
            {
                clone.SetActive(true);
                m++;
                continue;
            }

            // m is the position within a column along -z and n is the column along x. With row 2,
            // cells 0 to 3 go to (n0,m0), (n0,m1), (n1,m0), (n1,m1). A row of 0 or less puts every
            // cell in a single column.
            if (row > 0)
            {
                if (m >= row)
                {
                    m = 0;
                    n++;
                }
            }
            else
            {
                m = i;
            }


            trans = Parent.Find((startIndex + i) + "");
            // Existing cells are reused by name; only missing ones are cloned.
            if (trans == null)
            {
                trans = GameObject.Instantiate(clone).transform;
            }
            trans.SetParent(Parent);
            // Columns are spaced by cellSize + interval and rows by cellSize + interval_1. For
            // example, cellSize 2 with interval 0.5 places column 2 at cx + 5.
            x = cx + cellSize * n + interval * n;
            z = cz - cellSize * m - m * interval_1;
            trans.localPosition = new Vector3(x, clone.transform.localPosition.y, z);
            m++;
            trans.rotation = clone.transform.rotation;
            trans.localScale = clone.transform.localScale;
            trans.name = (startIndex + i) + "";
            trans.gameObject.SetActive(true);
        }
        // With a count of 0, the clone is treated as the last cell for the edge calculations.
        if (trans == null)
        {
            trans = clone.transform;
        }

        if (endObj != null)
        {
            endObj.SetActive(true);
            // The end object sits just past the last cell: half a cell, then one interval, then
            // half its own width. It is named with the index after the last cell.
            endObj.transform.localPosition = new Vector3(trans.localPosition.x + cellSize * 0.5f + interval + endObjSize * 0.5f, endObj.transform.localPosition.y, endObj.transform.localPosition.z);
            endObj.name = (startIndex + cellCount) + "";
        }
        if (trans != null)
        {
            if (RightPoint == null)
            {
                RightPoint = new GameObject("RightPoint").transform;
            }
            if (endObj == null)
            {
                // RightPoint marks the world x of the content's far edge, at OriPoint's height and
                // depth. Parenting it to Parent keeps it moving with the content for ScrollBack.
                RightPoint.position = new Vector3(trans.TransformPoint(new Vector3(cellSize * 0.5f, 0, 0)).x, OriPoint.position.y, OriPoint.position.z);
            }
            else
            {
                RightPoint.position = new Vector3(endObj.transform.TransformPoint(new Vector3(endObjSize * 0.5f, 0, 0)).x, OriPoint.position.y, OriPoint.position.z);
            }
            RightPoint.SetParent(Parent);
        }
        // The layout starts again from the unscrolled position.
        MoveObj.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 开始拖动
    /// </summary>
    public void InitData(Camera camera, int dir, Vector2 lefViewPoint, Vector2 rightViewPoint)
    {
        if (camera == null)
        {
            return;
        }

        float angle = camera.fieldOfView;
        float faceDis = 0;
        // A dir of 1, 2 or 3 selects the camera-local x, y or z distance to facePoint as the
        // viewing depth; any other value leaves the depth at 0.
        if (dir == 1)
        {
            faceDis = Mathf.Abs(camera.transform.InverseTransformPoint(facePoint.position).x);
        }
        else if (dir == 2)
        {
            faceDis = Mathf.Abs(camera.transform.InverseTransformPoint(facePoint.position).y);
        }
        else if (dir == 3)
        {
            faceDis = Mathf.Abs(camera.transform.InverseTransformPoint(facePoint.position).z);
        }

        Vector3 leftPos = camera.ViewportToWorldPoint(new Vector3(lefViewPoint.x, lefViewPoint.y, faceDis));
        Vector3 rightPos = camera.ViewportToWorldPoint(new Vector3(rightViewPoint.x, rightViewPoint.y, faceDis));
        // fieldOfView is vertical, so this is half the visible height at that depth. For example,
        // depth 10 with 60° gives about 5.77.
        viewSize = faceDis * Mathf.Tan(angle * 0.5f * Mathf.Deg2Rad);
        leftMaxPos = leftPos.x;
        rightMaxPos = rightPos.x;
        // Each view limit is one cell inside the opposite bound.
        leftViewMaxPos = rightMaxPos - cellSize;
        rightViewMaxPos = leftMaxPos + cellSize;
        _canDrag = true;
    }

    public void OnDrag(float dis)
    {
        if (!_canDrag)
        {
            return;
        }
        // Scales the raw drag distance by speed, so 100 becomes 0.5 units with the default 0.005.
        // No limit is applied until the drag ends.
        transform.localPosition = new Vector3(transform.localPosition.x + dis * speed, transform.localPosition.y, transform.localPosition.z);
    }

    /// <summary>
    /// 结束拖动
    /// </summary>
    public void OnDragEnd()
    {
        if (!_canDrag)
        {
            return;
        }
        ScrollBack();
    }

    /// <summary>
    /// 聚焦至点
    /// </summary>
    public void FocusOneToPoint(Transform obj, float pos)
    {
        if (!_canDrag)
        {
            return;
        }
        float dis = obj.position.x - pos;
        // Shifts local x by the world-x gap so that obj ends near pos after 0.5 s.
        transform.DOLocalMoveX(transform.localPosition.x - dis, 0.5f);
    }

    bool ScrollBack()
    {
        if (backTween != null)
        {
            // Killing the previous spring-back stops two tweens from fighting over MoveObj.
            backTween.Kill();
        }

        if (OriPoint.position.x > leftMaxPos)
        {
            // Moves MoveObj by the same amount OriPoint must move to reach leftMaxPos, which keeps
            // their offset.
            backTween = MoveObj.DOMoveX(leftMaxPos + (MoveObj.position.x - OriPoint.position.x), 0.3f);
        }
        else if (RightPoint.position.x < firstPos + (firstPos - leftMaxPos))
        {
            // The right bound mirrors leftMaxPos around firstPos; for example, leftMaxPos -2 and
            // firstPos 0 give 2. MoveObj shifts so that RightPoint lands there.
            backTween = MoveObj.DOMoveX(firstPos + (firstPos - leftMaxPos) - (RightPoint.position.x - MoveObj.position.x), 0.3f);
        }
        else
        {
            // Returns false when the content is already inside both bounds and no tween was
            // started.
            return false;
        }
        return true;
    }


    void OnDrawGizmos()
    {
        // Shows the computed horizontal limits in the editor at OriPoint's height and depth.
        Gizmos.DrawWireSphere(new Vector3(leftMaxPos, OriPoint.position.y, OriPoint.position.z), 0.5f);
        Gizmos.DrawWireSphere(new Vector3(rightMaxPos, OriPoint.position.y, OriPoint.position.z), 0.5f);
    }
}
