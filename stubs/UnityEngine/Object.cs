// Stand-in for the Unity engine (not the engine itself): objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// A GameObject is cloned with its children and components (public fields copied, links
        /// inside it pointed at the clone), then woken; a component gives the clone's matching
        /// component; a texture gives a copy.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Component component = original as Component;
            if (component != null)
            {
                int index = component.gameObject.components.IndexOf(component);
                return ((GameObject)Instantiate(component.gameObject)).components[index];
            }
            Texture2D texture = original as Texture2D;
            if (texture != null)
            {
                return texture.Copy();
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = ((GameObject)original).Clone(null, map);
            foreach (var pair in map.Where(p => p.Key is Component))
            {
                Component.CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            clone.Wake();
            return clone;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        public static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
            {
                Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Component component = target as Component;
            (component != null ? component.gameObject : (GameObject)target).keepOnLoad = true;
        }

        internal virtual void DestroyNow() { destroyed = true; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal readonly bool isTemplate;
        private bool activeSelf = true;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool isTemplate)
        {
            this.name = name;
            this.isTemplate = isTemplate;
            components.Add(new Transform { gameObject = this });
            if (!isTemplate)
            {
                Engine.objects.Add(this);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                Wake();
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string typeName) { return AddComponent(Engine.FindType(typeName)); }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (!isTemplate && activeInHierarchy)
            {
                component.Wake();
            }
            return component;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(string typeName) { return GetComponent(Engine.FindType(typeName)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

        public T GetComponentInChildren<T>() where T : class { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            return Hierarchy().Where(o => o.activeInHierarchy || o.isTemplate).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (var o in child.gameObject.Hierarchy())
                {
                    yield return o;
                }
            }
        }

        internal void Wake()
        {
            foreach (var o in Hierarchy().Where(o => o.activeInHierarchy && !o.isTemplate))
            {
                foreach (var component in o.components.ToList())
                {
                    component.Wake();
                }
            }
        }

        internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name) { layer = layer, tag = tag, activeSelf = activeSelf };
            map[this] = clone;
            clone.transform.parent = parent;
            map[transform] = clone.transform;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localScale = transform.localScale;
            clone.transform.rotation = transform.rotation;
            foreach (var component in components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(clone.transform, map);
            }
            return clone;
        }

        internal override void DestroyNow()
        {
            foreach (var o in Hierarchy().ToList())
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                Engine.objects.Remove(o);
            }
            transform.parent = null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string typeName) { return gameObject.GetComponent(typeName); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal virtual void Wake() { }

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(from);
                Object mapped;
                if (value is Object && map.TryGetValue((Object)value, out mapped))
                {
                    value = mapped;
                }
                field.SetValue(to, value);
            }
            var behaviour = from as Behaviour;
            if (behaviour != null)
            {
                ((Behaviour)to).enabled = behaviour.enabled;
            }
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                bool wasEnabled = enabledValue;
                enabledValue = value;
                if (value && !wasEnabled && awoken && gameObject.activeInHierarchy)
                {
                    Engine.Call(this, "OnEnable");
                }
            }
        }

        internal override void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake");
                if (enabled)
                {
                    Engine.Call(this, "OnEnable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            coroutine.Advance();
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeTime;
        internal int resumeAfterFrame;

        /// <summary>Runs to the next yield; keeps itself in the engine's list while it has more.</summary>
        internal void Advance()
        {
            Engine.coroutines.Remove(this);
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Log(e);
                return;
            }
            if (more)
            {
                var wait = routine.Current as WaitForSeconds;
                resumeTime = wait != null ? Time.time + wait.seconds : 0;
                resumeAfterFrame = Engine.frameCount;
                Engine.coroutines.Add(this);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentValue;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentValue; }
            set
            {
                if (parentValue != null)
                {
                    parentValue.children.Remove(this);
                }
                parentValue = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        /// <summary>A child's world position is its parent's plus its offset times the parent's scale.</summary>
        public Vector3 position
        {
            get
            {
                if (parent == null)
                {
                    return localPosition;
                }
                Vector3 p = parent.position, s = parent.localScale;
                return new Vector3(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z * s.z);
            }
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 p = parent.position, s = parent.localScale;
                localPosition = new Vector3((value.x - p.x) / s.x, (value.y - p.y) / s.y, s.z == 0 ? 0 : (value.z - p.z) / s.z);
            }
        }

        public Transform Find(string childName)
        {
            return children.FirstOrDefault(c => c.gameObject.name == childName);
        }
    }
}
