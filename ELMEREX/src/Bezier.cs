/*
 * Evaluates Bezier curves at a parameter t. Overloads for two to five control points write the
 * Bernstein weights out by hand, and a general version handles any number of points using binomial
 * coefficients. An angle test builds on the three-point overload to measure how the curve's
 * direction at t compares with the line from first to last point. In debug mode it keeps two
 * shared marker spheres in the static fields.
 */
using UnityEngine;
using System;

/// <summary>
/// 自定义贝塞尔曲线的数据结构，可考虑该工具兼容三阶与n阶贝塞尔曲线的数据结构；
/// 贝塞尔工具的功能方法： 据点数组和t值返回曲线上某一点数值
/// 《注意》如需兼容射击物体的贝塞尔曲线轨迹，请先统一轨线坐标系的返回值再计算轨迹，防止射击需要跨坐标系统一而出错;
/// t取值范围[0,1]
/// </summary>
/// 
[Serializable]
public class Bezier
{
    public Bezier()
    {
    }

    /// <summary>
    /// The debug markers are created on the first debug call to CheckBezierTopPoint and reused by
    /// every later call.
    /// </summary>
    static GameObject go1;
    static GameObject go2;
    //t=[0,1]曲线计算方法,P0,p1为控制点，P0为起始点
    public static Vector3 BezierCurve(Vector3 P0, Vector3 P1, float t)
    {
        Vector3 p = Vector3.zero;
        float u = 1 - t;
        p = u * P0 + P1 * t;
        
        return p;
    }

    //t为曲线函数参数，返回值为曲线上参数为t的点 ,p0为转换点（起点）,p1为控制点,p2为转换点（落地点）
    public static Vector3 BezierCurve(Vector3 P0, Vector3 P1, Vector3 P2, float t)
    {
        Vector3 p = Vector3.zero;
        float u = (1 - t) * (1 - t);//为节约计算成本用变量取代（1 - t）*（1 - t）
        float r = t * (1 - t);
        float h = t * t;
        // At t=0.5 the weights are 0.25, 0.5 and 0.25, so the point lies halfway between P1 and
        // the midpoint of P0 and P2.
        p = P0 * u + 2 * r * P1 + h * P2;
        return p;
    }

    //t为曲线函数参数，返回值为曲线上参数为t的点
    public static Vector3 BezierCurve(Vector3 P0, Vector3 P1, Vector3 P2, Vector3 P3, float t)
    {
        Vector3 p = Vector3.zero;
        float u = (1 - t) * (1 - t) * (1 - t);
        float r = (1 - t) * (1 - t) * t;
        float h = t * t * (1 - t);
        float l = t * t * t;
        // At t=0.5 the weights are 0.125, 0.375, 0.375 and 0.125; they sum to 1 for any t, so for
        // t in [0,1] the point stays within the control points' hull.
        p = P0 * u + 3 * r * P1 + 3 * h * P2 + P3 * l;
        return p;
    }

    public static Vector3 BezierCurve(Vector3 P0, Vector3 P1, Vector3 P2, Vector3 P3, Vector3 P4, float t)
    {
        Vector3 p = Vector3.zero;
        float u = (1 - t) * (1 - t) * (1 - t) * (1 - t);
        float r = (1 - t) * (1 - t) * (1 - t) * t;
        float h = t * t * (1 - t) * (1 - t);
        float l = t * t * t * (1 - t);
        float g = t * t * t * t;
        // The factors 1, 4, 6, 4, 1 are the fourth row of Pascal's triangle.
        p = P0 * u + 4 * r * P1 + 6 * h * P2 + 4 * l * P3 + P4 * g;
        return p;
    }
    //任意个点的贝塞尔曲线
    public static Vector3 CommonBezierCurve(Vector3[] P, float t)
    {
        Vector3 p = Vector3.zero;
        // Mxt holds (1-t)^(n-1-i)·t^i, which becomes the Bernstein weight once multiplied by
        // Binomial(n-1,i); for three points at t=0.5 every Mxt is 0.25 and the middle weight
        // becomes 2·0.25=0.5.
        float[] Mxt = new float[P.Length];
        //获得每个点对应的伯恩斯坦多项式系数矩阵
        if (P.Length > 2)
        {
            for (int i = 0; i < P.Length; i++)
            {
                Mxt[i] = Mathf.Pow((1 - t), P.Length - 1 - i) * Mathf.Pow(t, i);
            }

            //求得该参数在曲线上对应的点
            for (int i = 0; i < P.Length; i++)
            {
                // The end coefficients are always 1, so the Binomial call is skipped for them.
                if (i == 0 || i == P.Length - 1)
                {
                    p += P[i] * Mxt[i];//两个端点不需要进行计算，直接加
                }
                else
                {
                    p += Binomial(P.Length - 1, i) * P[i] * Mxt[i];//n阶贝塞尔曲线公式
                }
            }
        }
        else if (P.Length == 2)
        {
            Mxt = new float[1];
            Mxt[0] = 1 - t;
            p = Mxt[0] * P[0] + P[1] * t;
        }
        

        // An array of one point or none reaches here untouched and yields Vector3.zero.
        return p;
        

    }

    //二项式系数
    private static float Binomial(int n, int k)
    {
        // Builds C(n,k) step by step, and each partial result is itself a binomial coefficient, so
        // it stays whole; for n=4, k=2: 1·3/1=3, then 3·4/2=6; k=0 returns 1.
        float result = 1f;
        for (int i = 1; i <= k; i++)
        {
            result = result * (n - k + i) / i;
        }
        return result;
    }

    /// <summary>
    /// 判断贝塞尔曲线中是否出现过最高点,以镜头运动模型为准：
    /// 返回t处两个中间点连线与起点到终点连线的夹角
    /// </summary>
    /// <param name="t"> 返回判定区间 0.05-0.95</param>
    /// <param name="_debug"> 在场景中模拟调试 </param>
    /// <returns>夹角(度)</returns>
    public static float CheckBezierTopPoint(Vector3[] P, float t, bool _debug = false)
    {
        if (_debug)
        {
            if (go1 == null)
            {
                go1 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                go1.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }
            if (go2 == null)
            {
                go2 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                go2.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }
        }
        Vector3 temp1 = Vector3.zero;
        Vector3 temp2 = Vector3.zero;

        if (P.Length == 3)
        {
            // With three points, temp1 and temp2 move the same fraction t along P0→P1 and P1→P2,
            // which is plain linear interpolation.
            float fDis = Vector3.Distance(P[0], P[1]);
            temp1 = P[0] + t * fDis * ((P[1] - P[0]).normalized);

            fDis = Vector3.Distance(P[1], P[2]);
            temp2 = P[1] + t * fDis * ((P[2] - P[1]).normalized);
        }
        else if (P.Length >= 4)
        {
            // With four or more points, the quadratic curves over P0–P2 and P1–P3 are used, and
            // any points after P3 are ignored.
            temp1 = BezierCurve(P[0], P[1], P[2], t);
            temp2 = BezierCurve(P[1], P[2], P[3], t);
        }

        if (_debug)
        {
            Debug.DrawLine(temp1, temp2, Color.white);
            go1.transform.position = temp1;
            go2.transform.position = temp2;
        }

        //计算向量夹角
        float angle = Vector3.Angle(temp2 - temp1, P[P.Length - 1] - P[0]);

        return angle;
    }
    
}
