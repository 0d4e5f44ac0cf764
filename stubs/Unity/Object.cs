// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform): live objects in scenes, components, the
// hierarchy with sibling order, Destroy, DontDestroyOnLoad and Instantiate. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = string.Empty;
        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// Only a Transform, or an object that is neither a GameObject nor a component, is marked
        /// destroyed at once here. Unity refuses to destroy a Transform and defers every other
        /// destruction to the end of the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o == null) return;
            if (o is Component c && !(o is Transform)) StandInPlayer.toDestroy.Add(c);
            else if (o is GameObject g) StandInPlayer.toDestroy.Add(g);
            else o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            if (go == null) return;
            // A child object is taken off its parent here and becomes a root. Unity instead warns
            // and leaves a non-root object in place, without keeping it through a load.
            go.transform.SetParent(null);
            go.scene = -1;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in StandInPlayer.LiveObjects())
                foreach (var c in go.components)
                    if (c is T t && c != null) return t;
            return null;
        }

        /// <summary>
        /// worldPositionStays is ignored here, so the clone keeps its copied local values whatever
        /// the argument says. Unity with true adjusts them to keep the world position.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = GameObject.CloneTree(src, map);
            clone.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Value is Component comp && !(comp is Transform)) GameObject.Repoint(comp, map);
            if (parent != null) clone.transform.SetParent(parent);
            else StandInPlayer.AddRoot(clone);
            StandInPlayer.Activate(clone);
            return (T)map[original];
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false); }

        internal object Clone() { return MemberwiseClone(); }
        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        /// <summary>Build index of the scene that holds it; -1 for DontDestroyOnLoad.</summary>
        internal int scene;
        /// <summary>A prefab: lives outside every scene and gets no messages.</summary>
        public bool isAsset;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        /// <summary>Stand-in only: an asset (prefab) object is kept out of the scene.</summary>
        public GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            scene = SceneManagement.SceneManager.activeIndex;
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            if (!asset) StandInPlayer.AddRoot(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }
        internal bool InScene
        {
            get
            {
                Transform t = transform;
                while (t.parent != null) t = t.parent;
                return !t.gameObject.isAsset && !t.gameObject.destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) StandInPlayer.Activate(this);
            else if (was && !activeInHierarchy) StandInPlayer.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) StandInPlayer.Activate(this);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c != null); }
        public T GetComponent<T>() { return components.Where(c => c != null).OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.Where(c => c != null).OfType<T>().ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T GetComponentInChildren<T>()
        {
            foreach (var go in Tree())
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>This object and every object below it, depth first in sibling order.</summary>
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var go in child.gameObject.Tree())
                    yield return go;
        }

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { active = src.active, tag = src.tag };
            map[src] = go;
            var rt = (RectTransform)go.transform;
            var srt = (RectTransform)src.transform;
            // position and localRotation are not copied, so the clone starts with their initial
            // values, whereas Unity copies the whole transform.
            rt.localPosition = srt.localPosition; rt.localScale = srt.localScale; rt.sizeDelta = srt.sizeDelta; rt.rect = srt.rect;
            map[srt] = rt;
            foreach (var c in src.components.Skip(1))
            {
                // Every field is copied as it stands, serialized or not, whereas Unity copies only
                // serialized fields and leaves the rest at their defaults.
                var copy = (Component)c.Clone();
                copy.gameObject = go;
                if (copy is MonoBehaviour mb) mb.ResetLife();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(rt);
            go.isAsset = false;
            return go;
        }

        internal static void Repoint(Component comp, Dictionary<Object, Object> map)
        {
            for (Type t = comp.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(comp);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(comp, n);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) copy.SetValue(ne, i);
                        f.SetValue(comp, copy);
                    }
                    else if (v is UnityEventBase ev) f.SetValue(comp, ev.CloneFor(map));
                }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) StandInPlayer.SyncEnabled(mb);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, startCalled, enabledCalled;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        internal void ResetLife() { awoken = startCalled = enabledCalled = false; coroutines = new List<Coroutine>(); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Here the routine runs to its first yield even on an inactive object, whereas Unity
            // logs an error and does not start it.
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.root == routine).ToList()) c.Stop(); }
        public void StopCoroutine(Coroutine co) { if (co != null) co.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// position and localPosition are independent fields here, so setting one or reparenting
        /// never changes the other, while Unity derives each from the other through the parents.
        /// </summary>
        public Vector3 position, localPosition, localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        /// <summary>
        /// A root gives 0 here and ignores a new index, whereas Unity orders roots among the other
        /// roots of their scene.
        /// </summary>
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
        public void SetSiblingIndex(int i) { if (_parent != null) { _parent.children.Remove(this); _parent.children.Insert(Math.Min(i, _parent.children.Count), this); } }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { if (_parent != null) SetSiblingIndex(_parent.children.Count); }
        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>
        /// No position is recomputed here for either value of worldPositionStays, unlike Unity.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this);
            else StandInPlayer.roots.Remove(gameObject);
            _parent = p;
            if (p != null) { p.children.Add(this); gameObject.scene = p.gameObject.scene; }
            else if (!gameObject.isAsset) StandInPlayer.AddRoot(gameObject);
            if (!was && gameObject.activeInHierarchy) StandInPlayer.Activate(gameObject);
            else if (was && !gameObject.activeInHierarchy) StandInPlayer.Deactivate(gameObject);
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    /// <summary>Every object's transform here. rect is the object's place on the screen, in pixels
    /// from the bottom left, which the host lays out (the whole screen unless it says otherwise).</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        private Rect? _rect;
        public Rect rect { get { return _rect ?? new Rect(0, 0, Screen.width, Screen.height); } set { _rect = value; } }
    }
}
