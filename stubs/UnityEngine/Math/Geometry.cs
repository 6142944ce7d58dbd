// Part of the stand-in for the Unity engine: Rect, Bounds and Ray.
using System;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        float m_X, m_Y, m_W, m_H;
        public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_W = width; m_H = height; }
        public void Set(float x, float y, float width, float height) { m_X = x; m_Y = y; m_W = width; m_H = height; }
        public float x { get { return m_X; } set { m_X = value; } }
        public float y { get { return m_Y; } set { m_Y = value; } }
        public float width { get { return m_W; } set { m_W = value; } }
        public float height { get { return m_H; } set { m_H = value; } }
        public Vector2 position { get { return new Vector2(m_X, m_Y); } set { m_X = value.x; m_Y = value.y; } }
        public Vector2 size { get { return new Vector2(m_W, m_H); } set { m_W = value.x; m_H = value.y; } }
        public Vector2 center { get { return new Vector2(m_X + m_W / 2f, m_Y + m_H / 2f); } set { m_X = value.x - m_W / 2f; m_Y = value.y - m_H / 2f; } }
        /// <summary>
        /// Unlike Unity, whose xMin is the stored x and xMax is x plus width, these give the lower
        /// and higher edge: with x 10 and width -4 this stub gives xMin 6 and xMax 10, Unity 10 and
        /// 6.
        /// </summary>
        public float xMin { get { return Math.Min(m_X, m_X + m_W); } set { float old = xMax; m_X = value; m_W = old - m_X; } }
        public float yMin { get { return Math.Min(m_Y, m_Y + m_H); } set { float old = yMax; m_Y = value; m_H = old - m_Y; } }
        public float xMax { get { return Math.Max(m_X, m_X + m_W); } set { m_W = value - m_X; } }
        public float yMax { get { return Math.Max(m_Y, m_Y + m_H); } set { m_H = value - m_Y; } }
        public bool Equals(Rect o) => m_X == o.m_X && m_Y == o.m_Y && m_W == o.m_W && m_H == o.m_H;
        public override bool Equals(object o) => o is Rect r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(m_X, m_Y, m_W, m_H);
        public override string ToString() => $"(x:{m_X:F2}, y:{m_Y:F2}, width:{m_W:F2}, height:{m_H:F2})";
    }

    public struct Bounds
    {
        Vector3 m_Center, m_Extents;
        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }
        public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }
        public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }
        public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
        public override string ToString() => $"Center: {m_Center}, Extents: {m_Extents}";
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public override string ToString() => $"Origin: {m_Origin}, Dir: {m_Direction}";
    }
}
