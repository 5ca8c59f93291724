// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour (Invoke, InvokeRepeating, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfFlag = true;
        [NonSerialized] internal bool isAsset;
        readonly Transform ownTransform;

        /// <summary>
        /// The tag is a plain field, so any string is accepted as it is. Unity's tag property
        /// throws for a tag that is not defined in the Tag Manager. In the same way,
        /// FindGameObjectsWithTag here returns an empty array for an undefined tag, where Unity
        /// throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform { owner = this };
            components.Add(ownTransform);
            Scene.objects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return activeSelfFlag && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); } }
        internal bool InScene
        {
            get
            {
                Transform root = transform;
                while (root.parentTransform != null) root = root.parentTransform;
                return !destroyed && !root.gameObject.isAsset;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            bool was = activeInHierarchy;
            if (was && !value && InScene) Scene.Deactivate(this);
            activeSelfFlag = value;
            if (!was && activeInHierarchy) Scene.Activate(this);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children)
                if (includeInactive || child.gameObject.activeSelf) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>Adds the [RequireComponent] types first; Awake and OnEnable run at once on a live object.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { need.m_Type0, need.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb && Scene.building == 0 && InScene && activeInHierarchy)
            {
                mb.awoken = true;
                Scene.Send(mb, "Awake");
                if (mb.enabled && !mb.destroyed) Scene.Send(mb, "OnEnable");
            }
            return c;
        }

        /// <summary>
        /// A message that no script on the object has a method for is dropped silently. Unity's
        /// default SendMessage option, RequireReceiver, logs an error for it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour && !c.destroyed) Scene.Send(c, methodName, value);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) { return FindObjectsOfType<GameObject>().Where(g => g.tag == tag).ToArray(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy && gameObject.InScene)
                    Scene.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<InvokeCall> invokes = new List<InvokeCall>();

        internal class InvokeCall { public string method; public double due, rate; }

        public void Invoke(string methodName, float time) { invokes.Add(new InvokeCall { method = methodName, due = Host.now + time, rate = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeCall { method = methodName, due = Host.now + time, rate = repeatRate });
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Scene.Method(GetType(), methodName).Invoke(this, null)); }
        /// <summary>
        /// This stub starts the coroutine and runs its first step even when the object is inactive;
        /// Host.Frame then drops it at the next frame. Unity logs an error and does not start it at
        /// all.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: resumes after yield null the next frame, after WaitForSeconds when due, after a WWW when done.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> ready;
        internal bool finished;

        internal void Step()
        {
            try { Advance(); }
            catch (Exception e)
            {
                Host.exceptions.Add(e);
                Console.Error.WriteLine(owner.GetType().Name + " coroutine: " + e);
                stack.Clear();
                finished = true;
            }
        }

        void Advance()
        {
            while (stack.Count > 0)
            {
                if (!stack.Peek().MoveNext()) { stack.Pop(); continue; }
                object current = stack.Peek().Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                int frame = Time.frameCount;
                if (current is WaitForSeconds wait) { double due = Host.now + wait.seconds; ready = () => Host.now >= due - 1e-9; }
                else if (current is WWW www) ready = () => www.isDone;
                else if (current is Coroutine other) ready = () => other.finished;
                else ready = () => Time.frameCount > frame;
                return;
            }
            finished = true;
        }
    }
}
