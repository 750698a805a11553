// Stand-in for Unity's EventSystem (UnityEngine.EventSystems, uGUI package): selection, plus the host's static pointer API that plays the input module's part.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        [SerializeField] GameObject m_FirstSelected;
        [SerializeField] bool m_sendNavigationEvents = true;
        [SerializeField] int m_DragThreshold = 10;
        GameObject m_CurrentSelected;
        bool m_SelectionGuard;

        /// <summary>The first enabled EventSystem; set once any EventSystem is made and enabled.</summary>
        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
            set
            {
                s_Systems.Remove(value);
                if (value != null) s_Systems.Insert(0, value);
            }
        }

        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        protected override void OnEnable() { if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); }

        /// <summary>Deselects the old object (IDeselectHandler) and selects the new one (ISelectHandler).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_SelectionGuard = false; }
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        /// <summary>True while the host's pointer is over a UI object (the last object it pressed or dragged on).</summary>
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        public bool IsPointerOverGameObject(int pointerId) { return s_Pointer != null && s_Pointer.pointerEnter != null; }

        // ---- Host pointer API: plays StandaloneInputModule's part for one touch (pointerId 0, left button). ----
        // A tap is PointerDown, PointerUp, Click (Unity's order); a drag is PointerDown, BeginDrag (with its first Drag), Drag..., EndDrag, PointerUp.
        // One PointerEventData is kept between calls as Unity's module does, so delta, pressPosition, pointerPress and dragging carry over.

        static PointerEventData s_Pointer;
        // The press of the current gesture: open from PointerDown; after PointerUp only a Click still belongs to it.
        static bool s_PressTracked;
        static bool s_Released;

        /// <summary>The pointer event data of the last host call (null before any).</summary>
        public static PointerEventData lastPointerEventData { get { return s_Pointer; } }

        static PointerEventData Step(GameObject target, Vector2 screenPos, bool down, bool isClick = false)
        {
            if (s_Released && !isClick) s_PressTracked = false;
            s_Released = false;
            Input.SetPointer(screenPos, down);
            if (s_Pointer == null) s_Pointer = new PointerEventData(current) { position = screenPos };
            s_Pointer.SetEventSystem(current);
            s_Pointer.Reset();
            s_Pointer.pointerId = 0;
            s_Pointer.button = PointerEventData.InputButton.Left;
            s_Pointer.delta = screenPos - s_Pointer.position;
            s_Pointer.position = screenPos;
            s_Pointer.scrollDelta = Vector2.zero;
            s_Pointer.pointerCurrentRaycast = Raycast(target, screenPos);
            return s_Pointer;
        }

        // What a graphic raycaster would report for target at screenPos: the point on the target's rect plane.
        static RaycastResult Raycast(GameObject target, Vector2 screenPos)
        {
            var r = new RaycastResult { gameObject = target, screenPosition = screenPos, worldPosition = new Vector3(screenPos.x, screenPos.y, 0f), worldNormal = Vector3.back };
            var rt = target != null ? target.transform as RectTransform : null;
            if (rt != null)
            {
                Vector3 world;
                if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, screenPos, RectTransformUtility.EventCameraFor(rt), out world))
                    r.worldPosition = world;
                r.worldNormal = rt.rotation * Vector3.back;
            }
            return r;
        }

        // Touch enter/exit: the pointer enters the pressed object and leaves the previous one.
        static void MoveOver(PointerEventData e, GameObject target)
        {
            if (e.pointerEnter == target) return;
            if (e.pointerEnter != null) ExecuteEvents.ExecuteHierarchy(e.pointerEnter, e, ExecuteEvents.pointerExitHandler);
            e.hovered.Clear();
            e.pointerEnter = target;
            if (target == null) return;
            for (var t = target.transform; t != null; t = t.parent) e.hovered.Add(t.gameObject);
            ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.pointerEnterHandler);
        }

        public static void PointerDown(GameObject target, Vector2 screenPos)
        {
            var e = Step(target, screenPos, true);
            e.delta = Vector2.zero;
            e.eligibleForClick = true;
            e.dragging = false;
            e.useDragThreshold = true;
            e.pressPosition = screenPos;
            e.pointerPressRaycast = e.pointerCurrentRaycast;
            s_PressTracked = true;

            var es = current;
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null, e);
            MoveOver(e, target);

            var newPressed = ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.pointerDownHandler);
            var newClick = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (newPressed == null) newPressed = newClick;
            float time = Time.unscaledTime;
            if (newPressed == e.lastPress && time - e.clickTime < 0.3f) e.clickCount++;
            else e.clickCount = 1;
            e.clickTime = time;
            e.pointerPress = newPressed;
            e.rawPointerPress = target;
            e.pointerClick = newClick;

            e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            if (e.pointerDrag != null) ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.initializePotentialDrag);
        }

        /// <summary>Sends OnPointerUp to the pressed object (or, with no press before, to the first handler up from target).</summary>
        public static void PointerUp(GameObject target, Vector2 screenPos)
        {
            var e = Step(target, screenPos, false);
            if (s_PressTracked) ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
            else ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.pointerUpHandler);
            s_Released = s_PressTracked;
            MoveOver(e, null);
        }

        /// <summary>Sends OnPointerClick to the first click handler up from target, unless the press it ends went elsewhere or was taken by a drag.</summary>
        public static void Click(GameObject target, Vector2 screenPos)
        {
            var e = Step(target, screenPos, false, true);
            var handler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            bool fire = !s_PressTracked || (e.eligibleForClick && e.pointerClick == handler);
            if (fire && handler != null) ExecuteEvents.Execute(handler, e, ExecuteEvents.pointerClickHandler);
            e.eligibleForClick = false;
            e.pointerPress = null;
            e.rawPointerPress = null;
            e.pointerClick = null;
            s_PressTracked = false;
        }

        public static void BeginDrag(GameObject target, Vector2 screenPos)
        {
            var e = Step(target, screenPos, true);
            if (!s_PressTracked) { e.pressPosition = screenPos; e.pointerDrag = null; }
            if (e.pointerDrag == null) e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            if (e.pointerDrag == null) return;
            ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.beginDragHandler);
            e.dragging = true;
            // A press on another object than the dragged one is released and can no longer click.
            if (e.pointerPress != null && e.pointerPress != e.pointerDrag)
            {
                ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
                e.eligibleForClick = false;
                e.pointerPress = null;
                e.rawPointerPress = null;
            }
            // Unity's module sends the first drag in the same frame as the begin.
            ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.dragHandler);
        }

        public static void Drag(GameObject target, Vector2 screenPos)
        {
            var e = Step(target, screenPos, true);
            if (e.pointerDrag == null) e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            if (e.pointerDrag == null) return;
            ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.dragHandler);
        }

        /// <summary>Drops on the first drop handler up from target, then ends the drag on the dragged object.</summary>
        public static void EndDrag(GameObject target, Vector2 screenPos)
        {
            var e = Step(target, screenPos, false);
            if (e.pointerDrag == null) e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            if (e.pointerDrag != null)
            {
                if (e.dragging) ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.dropHandler);
                ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.endDragHandler);
            }
            e.pointerDrag = null;
            e.dragging = false;
        }
    }
}
