// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events),
// plain, so the game's code runs without Unity. Pointer presses, clicks and drags go to the topmost
// active raycast target under the pointer that has a handler for them; graphics with no handler
// don't stop the pointer, since the built scenes have no layout of their own.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void Invoke()
        {
            foreach (var call in _listeners.ToArray()) call();
        }
        /// <summary>A copy whose listeners on an object that was copied with it call the copy, as
        /// Instantiate does with the listeners wired in the inspector.</summary>
        internal UnityEvent Copy(Func<UnityEngine.Object, UnityEngine.Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var call in _listeners)
                copy._listeners.Add(call.Target is UnityEngine.Object target && map(target) != target
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map(target), call.Method) : call);
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
    }

    public class UIBehaviour : MonoBehaviour { }

    /// <summary>The pointer's event processing, run by the host before the frame's updates.</summary>
    public static class EventSystem
    {
        public const float DragThreshold = 10;
        static GameObject _press, _drag;
        static bool _dragging;
        static PointerEventData _data;

        internal static void Process()
        {
            Vector2 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                var hit = Raycast(pos);
                _data = new PointerEventData { position = pos, pressPosition = pos };
                _press = Handler<IPointerClickHandler>(hit);
                _drag = Handler<IDragHandler>(hit) ?? Handler<IBeginDragHandler>(hit);
                _dragging = false;
            }
            else if (Input.GetMouseButton(0) && _data != null)
            {
                _data.delta = pos - _data.position;
                _data.position = pos;
                if (!_dragging && _drag != null && (pos - _data.pressPosition).magnitude >= DragThreshold)
                {
                    _dragging = true;
                    Send<IBeginDragHandler>(_drag, h => h.OnBeginDrag(_data));
                }
                if (_dragging && _data.delta.magnitude > 0) Send<IDragHandler>(_drag, h => h.OnDrag(_data));
            }
            if (Input.GetMouseButtonUp(0) && _data != null)
            {
                _data.position = pos;
                if (_dragging) Send<IEndDragHandler>(_drag, h => h.OnEndDrag(_data));
                else if (_press != null && _press == Handler<IPointerClickHandler>(Raycast(pos)))
                    Send<IPointerClickHandler>(_press, h => h.OnPointerClick(_data));
                _data = null;
                _press = _drag = null;
                _dragging = false;
            }
        }

        /// <summary>Host side: a tap on this object, as the pointer over it would give.</summary>
        public static void Click(GameObject target)
        {
            var data = new PointerEventData { position = Camera.main.WorldToScreenPoint(target.transform.position) };
            data.pressPosition = data.position;
            Send<IPointerClickHandler>(Handler<IPointerClickHandler>(target), h => h.OnPointerClick(data));
        }

        static bool Listens(Component c) => c is IEventSystemHandler && (!(c is Behaviour b) || b.isActiveAndEnabled);

        static GameObject Handler<T>(GameObject g)
        {
            for (var t = g?.transform; t != null; t = t.parent)
                if (t.gameObject.components.Any(c => c is T && Listens(c))) return t.gameObject;
            return null;
        }

        static void Send<T>(GameObject g, Action<T> call)
        {
            if (g == null) return;
            foreach (var c in g.components.ToArray())
                if (c is T h && Listens(c))
                {
                    try { call(h); }
                    catch (Exception e) { Host.Fail(e); }
                }
        }

        static GameObject Raycast(Vector2 screen)
        {
            var world = Camera.main.ScreenToWorldPoint(screen);
            GameObject top = null;
            foreach (var g in Host.HierarchyOrder())
            {
                var graphic = g.GetComponent<UnityEngine.UI.Graphic>();
                if (graphic == null || !graphic.isActiveAndEnabled || !graphic.raycastTarget) continue;
                if (Handler<IEventSystemHandler>(g) == null) continue;
                var rt = (RectTransform)g.transform;
                var local = rt.InverseTransformPoint(new Vector3(world.x, world.y, rt.position.z));
                if (rt.rect.Contains(local)) top = g;
            }
            return top;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        float _fillAmount = 1;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }

        /// <summary>Sizes the rectangle to the shown sprite's pixels.</summary>
        public void SetNativeSize()
        {
            // The size here is the sprite rectangle's pixel width and height as they stand; Unity
            // divides them by the image's pixelsPerUnit, which is not 1 when the sprite's and the
            // canvas's reference pixels per unit differ.
            var s = overrideSprite ?? sprite;
            if (s != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    /// <summary>
    /// Mask has no behaviour here; Unity's Mask clips what its children draw to its own graphic.
    /// </summary>
    public class Mask : UIBehaviour { }

    public class Button : UIBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// This fires onClick whenever the button is active and enabled; Unity's Button also
        /// ignores all but the left button and needs the button to be interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled) onClick.Invoke();
        }
    }

    /// <summary>Keeps its normalised position; the content rectangle moves with it.</summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        float _horizontal;

        /// <summary>
        /// The getter returns the last value set; Unity's measures it from where the content sits,
        /// so here moving the content directly leaves it unchanged.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            get => _horizontal;
            set
            {
                _horizontal = value;
                if (content != null)
                {
                    float room = content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x;
                    content.anchoredPosition = new Vector2(-value * room, content.anchoredPosition.y);
                }
            }
        }
    }
}
