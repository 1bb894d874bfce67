// Stand-in for Unity's Animator (UnityEngine): holds parameters and speed; the host's animation-event entries are sent while their parameter holds. Not Unity.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Lists of structs: Instantiate copies them as new lists, so each copy has its own values and timers.
        struct Param
        {
            public string name;
            public object value;   // bool, int or float; triggers are bools
            public bool trigger;
        }

        struct EventEntry
        {
            public string parameter;   // null or "" = always holds (the default clip)
            public object value;
            public float seconds;
            public string method;
            public float elapsed;      // time the parameter has held, scaled by speed
            public bool holding;
            public bool firedOnce;     // for seconds <= 0: sent once per hold
        }

        List<Param> m_Params = new List<Param>();
        List<EventEntry> m_Events = new List<EventEntry>();
        float m_Speed = 1f;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        // ---- parameters ----

        public void SetBool(string name, bool value) => Set(name, value, false);
        public void SetInteger(string name, int value) => Set(name, value, false);
        public void SetFloat(string name, float value) => Set(name, value, false);
        public void SetTrigger(string name) => Set(name, true, true);
        public void ResetTrigger(string name) => Set(name, false, true);

        public bool GetBool(string name) { object v = Get(name); return v is bool b && b; }
        public int GetInteger(string name) { object v = Get(name); return v is int i ? i : v is float f ? (int)f : 0; }
        public float GetFloat(string name) { object v = Get(name); return v is float f ? f : v is int i ? i : 0f; }

        void Set(string name, object value, bool trigger)
        {
            s_All.Add(this);
            for (int i = 0; i < m_Params.Count; i++)
            {
                if (m_Params[i].name == name)
                {
                    Param p = m_Params[i];
                    p.value = value;
                    p.trigger |= trigger;
                    m_Params[i] = p;
                    return;
                }
            }
            m_Params.Add(new Param { name = name, value = value, trigger = trigger });
        }

        object Get(string name)
        {
            foreach (Param p in m_Params)
                if (p.name == name) return p.value;
            return null;
        }

        // ---- animation events (given by the host, per prefab) ----

        /// <summary>While parameter `parameter` holds `value` (set by SetBool/SetInteger/SetFloat/SetTrigger; an unset
        /// parameter holds false/0), `seconds` after it started to hold (scaled by speed) `method` is sent to this
        /// GameObject (SendMessage), and again every `seconds` while it keeps holding. A null or empty parameter always
        /// holds. A trigger is used up when its event is sent. seconds &lt;= 0 sends once per hold, on the first frame.</summary>
        public void AddEvent(string parameter, object value, float seconds, string method)
        {
            s_All.Add(this);
            m_Events.Add(new EventEntry { parameter = parameter, value = value, seconds = seconds, method = method });
        }

        public void ClearEvents() { m_Events.Clear(); }

        bool Holds(string parameter, object wanted)
        {
            if (string.IsNullOrEmpty(parameter)) return true;
            object current = Get(parameter);
            if (wanted is bool wb) return (current is bool cb && cb) == wb;
            if (wanted is int wi) return current is int ci ? ci == wi : current is float cf ? cf == wi : wi == 0;
            if (wanted is float wf) return current is float cf2 ? cf2 == wf : current is int ci2 ? ci2 == wf : wf == 0f;
            return Equals(current, wanted);
        }

        void UseTrigger(string parameter)
        {
            for (int i = 0; i < m_Params.Count; i++)
            {
                if (m_Params[i].name == parameter && m_Params[i].trigger)
                {
                    Param p = m_Params[i];
                    p.value = false;
                    m_Params[i] = p;
                }
            }
        }

        bool Alive => this != null && gameObject != null && isActiveAndEnabled && !Engine.IsAsset(gameObject);

        void Tick(float dt)
        {
            int count = m_Events.Count;
            for (int i = 0; i < count && i < m_Events.Count; i++)
            {
                if (!Alive) return;
                EventEntry e = m_Events[i];
                if (!Holds(e.parameter, e.value))
                {
                    if (e.holding || e.elapsed != 0f || e.firedOnce)
                    {
                        e.holding = false;
                        e.elapsed = 0f;
                        e.firedOnce = false;
                        m_Events[i] = e;
                    }
                    continue;
                }

                if (!e.holding)
                {
                    e.holding = true;
                    e.elapsed = 0f;
                    e.firedOnce = false;
                }
                else
                {
                    e.elapsed += dt * m_Speed;
                }

                int sends = 0;
                if (e.seconds <= 0f)
                {
                    if (!e.firedOnce) { e.firedOnce = true; sends = 1; }
                }
                else
                {
                    while (e.elapsed >= e.seconds && sends < 1000)
                    {
                        e.elapsed -= e.seconds;
                        sends++;
                    }
                }
                m_Events[i] = e;

                for (int s = 0; s < sends; s++)
                {
                    if (!Alive || !Holds(e.parameter, e.value)) break;
                    if (!string.IsNullOrEmpty(e.parameter)) UseTrigger(e.parameter);
                    gameObject.SendMessage(e.method);
                }
            }
        }

        // ---- ticking: every live Animator, once per frame (Engine.OnUpdate) ----

        static readonly HashSet<Animator> s_All = new HashSet<Animator>(ReferenceEqualityComparer.Instance);

        internal override void OnAttached() { s_All.Add(this); }
        internal override void OnDetached() { s_All.Remove(this); }

#pragma warning disable CA2255 // a module initializer hooks the stand-in into Engine's events
        [ModuleInitializer]
        internal static void Init()
#pragma warning restore CA2255
        {
            Engine.OnUpdate += TickAll;
            Engine.OnReset += () => s_All.Clear();
        }

        static void TickAll(float dt)
        {
            if (s_All.Count == 0) return;
            var snapshot = new Animator[s_All.Count];
            s_All.CopyTo(snapshot);
            foreach (Animator a in snapshot)
            {
                if (a == null) { s_All.Remove(a); continue; }
                if (a.m_Events.Count == 0 || !a.Alive) continue;
                a.Tick(dt);
            }
        }
    }
}
