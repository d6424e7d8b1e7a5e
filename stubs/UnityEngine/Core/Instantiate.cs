// Part of the UnityEngine.Object stand-in: how Instantiate copies. A GameObject hierarchy is copied with its
// components and children; a game component's public and [SerializeField] fields are copied (lists, arrays and
// [Serializable] classes deeply), a stand-in component's state whole; references to objects inside the copied
// hierarchy point at the copies. Awake/OnEnable run once the copy is complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineLoop.suspendActivation++;
            GameObject root;
            try
            {
                root = CopyTree(sourceGo, map);
                var copied = new List<KeyValuePair<object, object>>(map);
                foreach (var kv in copied)
                    if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
                root.name = sourceGo.name + "(Clone)";
                root.sceneHandle = parent != null ? parent.root.gameObject.sceneHandle : SceneManager.CreationSceneHandle;
                var t = root.transform;
                if (parent == null || worldPositionStays)
                {
                    t.localPosition = sourceGo.transform.position;
                    t.localRotation = sourceGo.transform.rotation;
                }
                if (parent != null) t.SetParent(parent, worldPositionStays);
                if (place != null) place(t);
            }
            finally { EngineLoop.suspendActivation--; }
            EngineLoop.RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            go.SetActiveInternal(source.activeSelf);
            go.tag = source.tag;
            foreach (var c in source.components)
            {
                if (c.destroyed) continue;
                Component copy;
                if (c is Transform)
                {
                    if (c is RectTransform) go.Attach(new RectTransform());
                    copy = go.transform;
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    EngineLoop.RegisterComponent(copy);
                }
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
            }
            CopyTransform(source.transform, go.transform);
            foreach (var child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            var rf = from as RectTransform;
            var rt = to as RectTransform;
            if (rf == null || rt == null) return;
            rt.sizeDelta = rf.sizeDelta;
            rt.pivot = rf.pivot;
            rt.anchorMin = rf.anchorMin;
            rt.anchorMax = rf.anchorMax;
        }

        // Unity's serializer leaves no serialized field of a new component null: strings are empty, arrays and
        // lists empty, [Serializable] classes (UnityEvent, AnimationCurve, the game's own) new instances; it keeps
        // no .NET library class but List (a Dictionary stays null).
        internal static void FillDefaults(object obj, int depth)
        {
            for (var t = obj.GetType(); t != null && t.Assembly != engine && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, false) || f.GetValue(obj) != null) continue;
                    var ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                    else if (depth < 7 && ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                        && ft.Assembly != typeof(object).Assembly && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(ft);
                        FillDefaults(value, depth + 1);
                    }
                    if (value != null) f.SetValue(obj, value);
                }
        }

        static bool Serialized(FieldInfo f, bool whole)
        {
            if (f.IsStatic || f.IsNotSerialized || f.IsLiteral) return false;
            return whole || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool whole = t.Assembly == engine;
                    object value;
                    if (Serialized(f, whole) && Convert(f.GetValue(from), map, depth, whole, out value)) f.SetValue(to, value);
                }
        }

        // The copy of one field value; false leaves the new object's own value in place. Game fields follow Unity's
        // serializer (no dictionaries, delegates or plain classes); a stand-in's own state ("whole") is copied entire.
        static bool Convert(object value, Dictionary<object, object> map, int depth, bool whole, out object result)
        {
            result = value;
            // Structs pass through as the same value here, so a list or object reference inside a
            // [Serializable] struct field still points at the original's list or object, whereas
            // Unity's Instantiate serializes such a struct field by field, giving a new list and
            // pointing references into the copied hierarchy at the copies.
            if (value == null || value is string || value.GetType().IsValueType) return true;
            object mapped;
            if (map.TryGetValue(value, out mapped)) { result = mapped; return true; }
            if (value is Object) return true;
            if (value is Delegate d)
            {
                if (!whole) return false;
                if (d.Target != null && map.TryGetValue(d.Target, out mapped)) result = Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
                return true;
            }
            if (depth > 10) return false;
            var type = value.GetType();
            // Arrays and generic lists are copied at any nesting depth here, so a list of lists or
            // a jagged array in a game field reaches the copy, whereas Unity's serializer does not
            // handle such nested collections and Instantiate does not carry them over.
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (Convert(array.GetValue(i), map, depth + 1, whole, out mapped)) copy.SetValue(mapped, i);
                result = copy;
                return true;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(Convert(item, map, depth + 1, whole, out mapped) ? mapped : null);
                result = copy;
                return true;
            }
            if (value is IDictionary dict && type.IsGenericType)
            {
                if (!whole) return false;
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict) copy[e.Key] = Convert(e.Value, map, depth + 1, whole, out mapped) ? mapped : null;
                result = copy;
                return true;
            }
            if (type.Assembly != engine && !type.IsDefined(typeof(SerializableAttribute), false)) return whole;
            var clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            map[value] = clone;
            CopyFields(value, clone, map, depth + 1);
            result = clone;
            return true;
        }
    }
}
