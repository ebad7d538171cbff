// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active;
        public int layer;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object") : this(name, true)
        {
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            this.active = active;
            transform = (Transform)Add(new Transform(), false);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
                Engine.Activated(this);
            else if (was)
                Engine.Deactivated(this);
        }

        internal Component Add(Component c, bool awake)
        {
            c.go = this;
            components.Add(c);
            if (awake && c is MonoBehaviour && activeInHierarchy)
                Engine.Activated(this);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T(), true);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal int wakeFrame;
        internal float wakeTime;
        internal float wakeRealtime;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + name + " is inactive");
                return null;
            }
            Coroutine c = new Coroutine { routine = routine };
            routines.Add(c);
            Advance(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            routines.RemoveAll(c => c.routine == routine);
        }

        internal void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                routines.Remove(c);
                return;
            }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.wakeTime = wait == null ? 0 : Time.time + wait.seconds;
            WaitForSecondsRealtime realWait = c.routine.Current as WaitForSecondsRealtime;
            c.wakeRealtime = realWait == null ? 0 : Time.unscaledTime + realWait.seconds;
            c.wakeFrame = Time.frameCount + 1;
        }
    }
}
