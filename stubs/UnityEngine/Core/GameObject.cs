// Stand-in for UnityEngine.GameObject: components, activation (SetActive/activeSelf/activeInHierarchy) and hierarchy lookups.
// Messages (Awake/OnEnable/OnDisable) are sent by EngineLoop as activation changes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefabAsset;   // set by EngineLoop.RegisterPrefab on the root: the hierarchy is outside the scene
        internal int sceneHandle;      // meaningful on roots: the scene the object lives in
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = SceneManager.CreationSceneHandle;
            Attach(new Transform());
            EngineLoop.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity throws when a tag that is
        /// not defined in the project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (!t.gameObject.active || t.gameObject.isPrefabAsset) return false;
                return true;
            }
        }

        internal bool IsAsset { get { return transform.root.gameObject.isPrefabAsset; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineLoop.RefreshTree(this);
        }

        internal void SetActiveInternal(bool value) { active = value; }

        public bool CompareTag(string t) { return tag == t; }

        internal void Attach(Component c)
        {
            c.owner = this;
            if (c is Transform t)
            {
                if (transform != null) transform.MoveStateTo(t);
                transform = t;
                components.RemoveAll(x => x is Transform);
                components.Insert(0, t);
            }
            else components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (componentType.IsInstanceOfType(transform)) return transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillDefaults(c, 0);
            Attach(c);
            if (!(c is Transform)) EngineLoop.RegisterComponent(c);
            EngineLoop.Refresh(c);
            return c;
        }

        // Lookups: generic over any type (interfaces too), as Unity's are.
        static IEnumerable<Component> Live(IEnumerable<Component> cs) { return cs.Where(c => !c.destroyed); }

        public T GetComponent<T>() { return Live(components).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return Live(components).FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return Live(components).OfType<T>().ToArray(); }

        IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var go in child.gameObject.Subtree(includeInactive)) yield return go;
        }

        IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Subtree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return Ancestors(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
    }
}
