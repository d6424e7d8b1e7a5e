// Stand-in for Unity's UnityEngine.UI layout and canvas helpers (layout groups, LayoutElement,
// CanvasScaler, GraphicRaycaster): plain holders of their settings. No layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        protected float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        protected Vector2 m_Spacing = Vector2.zero;

        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class LayoutElement : UIBehaviour
    {
        private bool m_IgnoreLayout;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        protected float m_MatchWidthOrHeight;

        // 0 scales with the width, 1 with the height.
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
    }

    // Turned off (enabled = false) while a canvas must not take touches.
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
