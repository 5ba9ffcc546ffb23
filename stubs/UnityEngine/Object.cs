// Stand-in of the game engine (UnityEngine): objects, components, scripts, transforms and coroutines.
// No rendering; the life cycle and the frame loop are driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and converts
    /// to false, as the scripts expect.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : (other == null && !this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj)
        {
            if (!obj) return;
            // The object is destroyed at once, children first, so a test can find it gone right
            // after the call; Unity's Destroy waits until after the current Update loop.
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
            // Any object in a hierarchy marks that hierarchy's root here; Unity only accepts a
            // root object or a component on one.
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        /// <summary>
        /// A RectTransform among the types makes it a UI object, whose transform is a RectTransform.
        /// </summary>
        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            var t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            Host.objects.Add(this);
            foreach (var type in types.Where(x => x != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active || destroyed) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Host.ActivationChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Host.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in transform.children.ToList()) child.gameObject.Collect(list, includeInactive);
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
            if (activeInHierarchy) Host.ActivationChanged(this, false, false);
            foreach (var c in components.ToList()) c.DestroyComponent();
            transform.SetParent(null);
            destroyed = true;
            Host.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        /// <summary>
        /// Called by the frame loop for engine components that change over time (the Animator).
        /// </summary>
        internal virtual void EngineUpdate()
        {
        }

        internal void DestroyComponent()
        {
            if (destroyed) return;
            if (this is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && gameObject.activeInHierarchy) Host.Call(mb, "OnDisable");
                mb.StopAllCoroutines();
                if (mb.awoken) Host.Call(mb, "OnDestroy");
            }
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (this is MonoBehaviour && awoken && gameObject.activeInHierarchy) Host.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }

        /// <summary>
        /// Starts the coroutine method of that name on this script.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var method = Host.FindMethod(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        /// <summary>
        /// Stops the coroutine running that very iterator; a fresh iterator matches none.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.Runs(routine)).ToList()) co.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in coroutines.ToList()) co.Stop();
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // The repeat runs as a coroutine of this script, so StopAllCoroutines also ends it; in
            // Unity invokes are separate from coroutines and only CancelInvoke stops them.
            StartCoroutine(Repeat(Host.FindMethod(GetType(), methodName, 0), time, repeatRate));
        }

        IEnumerator Repeat(System.Reflection.MethodInfo method, float time, float repeatRate)
        {
            if (time > 0) yield return new WaitForSeconds(time);
            while (true)
            {
                method.Invoke(this, null);
                yield return new WaitForSeconds(repeatRate);
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;

        /// <summary>
        /// World position is the parent's world position plus the local one.
        /// </summary>
        public Vector3 position
        {
            // Parents' rotation and scale are ignored here, and Unity applies both: under a parent
            // at x 3 scaled 2, a local x of 1 gives a world x of 4 here, but 5 in Unity.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set
            {
                if (parentTransform == null) { localRotation = value; return; }
                var p = parentTransform.rotation;
                localRotation = new Quaternion(-p.x, -p.y, -p.z, p.w) * value;
            }
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        /// <summary>
        /// Keeps the world position, as the engine's SetParent does by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            // Only the world position is kept, and the local rotation and scale carry over
            // unchanged; Unity's SetParent keeps the world rotation and scale too.
            var world = position;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
            if (wasActive != gameObject.activeInHierarchy) Host.ActivationChanged(gameObject, !wasActive);
        }

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>
    /// A UI transform: the anchored position is the local x and y, the rect is the size delta.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(sizeDelta.x, sizeDelta.y);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine: a stack of iterators (a yielded iterator runs nested) and what the top
    /// one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly IEnumerator first;
        object waitingFor;
        float resumeAt;
        int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            first = routine;
            stack.Push(routine);
        }

        internal bool Runs(IEnumerator routine) => ReferenceEquals(first, routine);

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (endOfFrame) return waitingFor is WaitForEndOfFrame && Host.frame >= resumeFrame;
            switch (waitingFor)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return Time.time >= resumeAt;
                case Coroutine c: return c.done;
                case WWW w: return w.WaitDone();
                default: return Host.frame >= resumeFrame;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                if (top.MoveNext())
                {
                    var current = top.Current;
                    if (current is IEnumerator nested) { stack.Push(nested); continue; }
                    waitingFor = current;
                    resumeFrame = Host.frame + 1;
                    if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                    if (current is WaitForEndOfFrame) resumeFrame = Host.frame;
                    return;
                }
                stack.Pop();
                if (stack.Count == 0) Stop();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent adds no required component; Unity adds any that is
        /// missing.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
