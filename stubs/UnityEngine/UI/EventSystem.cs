// Stand-in for Unity's EventSystem, UIBehaviour and input modules (UnityEngine.EventSystems): `current`, and a host-set flag saying the pointer is over UI. Not Unity.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        // Not Unity API: the host sets this while its pointer (a tap) is over a UI element; default false.
        // IsPointerOverGameObject answers it, and RaycastAll then reports one result.
        public static bool PointerOverUI { get; set; }

        // Not Unity API: the UI object RaycastAll reports while PointerOverUI holds (else this EventSystem's object).
        public static GameObject PointerOverObject { get; set; }

#pragma warning disable CA2255 // the engine hooks its per-frame work in when the assembly loads
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
#pragma warning restore CA2255
        {
            Engine.OnReset += () =>
            {
                s_Current = null;
                PointerOverUI = false;
                PointerOverObject = null;
            };
        }

        // The last EventSystem enabled; if that one is gone, any live one in the scene.
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    s_Current = null;
                    EventSystem found = FindObjectOfType<EventSystem>();
                    if (found != null && found.IsActive()) s_Current = found;
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return PointerOverUI;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return PointerOverUI;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            if (!PointerOverUI || raycastResults == null) return;
            RaycastResult r = new RaycastResult();
            r.gameObject = PointerOverObject != null ? PointerOverObject : gameObject;
            r.screenPosition = eventData != null ? eventData.position : new Vector2(0f, 0f);
            raycastResults.Add(r);
        }

        protected void Awake()
        {
            if (s_Current == null) s_Current = this;
        }

        protected void OnEnable()
        {
            s_Current = this;
        }

        protected void OnDisable()
        {
            if (s_Current == this) s_Current = null;
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public class StandaloneInputModule : BaseInputModule
    {
        public bool forceModuleActive { get; set; }
    }
}
