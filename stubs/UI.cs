// Stand-in for the Unity engine's UI, event system and events (no registry serves them): buttons
// whose listeners the host invokes, texts, images, layout groups as plain parents, and an event
// system that reports the UI-layer colliders under a screen point.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// The host invokes onClick itself, with interactable unchecked, and RaycastAll lists UI-layer
    /// objects whose collider the point's ray hits, in hierarchy order, instead of using Unity's
    /// canvas raycasters.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        [NonSerialized] public UnityEvent onClick = new UnityEvent();
    }

    public class LayoutGroup : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current => PlayerLoop.Walk().Select(g => g.GetComponent<EventSystem>()).FirstOrDefault(e => e != null && e.enabled);

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            var camera = PlayerLoop.Walk().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            if (camera == null) return;
            var ray = camera.ScreenPointToRay(eventData.position);
            foreach (var go in PlayerLoop.Walk())
                if (go.layer == LayerMask.NameToLayer("UI") && go.components.OfType<Collider>().Any(c => c.enabled && c.Hit(ray, out _)))
                    raycastResults.Add(new RaycastResult { gameObject = go });
        }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
