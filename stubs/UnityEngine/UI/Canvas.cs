// Part of the stand-in for the Unity engine: Canvas, CanvasRenderer and CanvasScaler (hold their settings; nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    // Holds the alpha a Graphic's cross-fade sets.
    public sealed class CanvasRenderer : Component
    {
        private float m_Alpha = 1f;
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
