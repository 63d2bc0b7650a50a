// Stand-in for Unity's uGUI (UnityEngine.UI), its events and the EventSystem: buttons call their listeners, texts and input fields
// keep their text, a ScrollRect's velocity moves its content and slows down, a HorizontalLayoutGroup lays its children out in a row.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right;
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold = 10;
        internal GameObject selected;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public virtual void Select()
        {
            EventSystem es = Object.FindObjectOfType<EventSystem>();
            if (es != null) es.selected = gameObject;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override void OnCloned() { onClick = new ButtonClickedEvent(); }
    }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
        internal bool focused;
        public void ActivateInputField() { focused = true; }
    }

    public class LayoutElement : UIBehaviour
    {
        public float minHeight = -1;
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Vector2 velocity;
        public float decelerationRate = 0.135f;

        // Unity's inertia: the content moves by the velocity and the velocity decays, in unscaled time.
        void LateUpdate()
        {
            if (content == null || velocity == Vector2.zero) return;
            float dt = Time.unscaledDeltaTime;
            // The content is never kept within, or pulled back to, the viewport, unlike Unity's
            // Clamped and Elastic movement.
            content.anchoredPosition = content.anchoredPosition + velocity * dt;
            velocity = velocity * (float)Math.Pow(decelerationRate, dt);
            if (Math.Abs(velocity.x) < 1) velocity.x = 0;
            if (Math.Abs(velocity.y) < 1) velocity.y = 0;
        }
    }

    public class HorizontalLayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();

        // Children in a row from the left padding; the row's width becomes the content's width.
        void LateUpdate()
        {
            float x = padding.left;
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = transform.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeSelf) continue;
                child.anchoredPosition = new Vector2(x + child.sizeDelta.x / 2, child.anchoredPosition.y);
                x += child.sizeDelta.x;
            }
            RectTransform rt = transform as RectTransform;
            // Unlike Unity, where the group never resizes its own RectTransform and a
            // ContentSizeFitter does that; spacing and child alignment are also ignored here.
            if (rt != null) rt.sizeDelta = new Vector2(x + padding.right, rt.sizeDelta.y);
        }
    }
}
