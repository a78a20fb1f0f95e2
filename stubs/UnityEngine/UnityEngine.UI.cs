// Stand-in for Unity UI (UnityEngine.UI: Graphic, Text, Image, Button, ScrollRect, GridLayoutGroup, CanvasGroup, RectTransformUtility) as plain data.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract partial class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract partial class MaskableGraphic : Graphic { }

    public partial class Text : MaskableGraphic
    {
        public string text = "";
    }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        // The stand-in's sprites are blank and have no size of their own.
        public void SetNativeSize() { }
    }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable = true;
        Graphic m_targetGraphic;

        // Stand-in rule: unless set, the object's own Image.
        public Graphic targetGraphic { get => m_targetGraphic != null ? m_targetGraphic : GetComponent<Image>(); set => m_targetGraphic = value; }
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => m_targetGraphic = value; }
    }

    public partial class Button : Selectable
    {
        public partial class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public partial class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition;
        public float horizontalNormalizedPosition;
    }

    public abstract partial class LayoutGroup : UIBehaviour { }

    public partial class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }
}

namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static partial class RectTransformUtility
    {
        // Casts the screen point from cam (straight into the screen when null) onto the rect's plane, in its local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1E-06f) return false;
            float t = Vector3.Dot(rect.position - ray.origin, normal) / denom;
            if (t < 0f) return false;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(t));
            return true;
        }
    }
}
