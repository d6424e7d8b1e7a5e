// Stand-in for UnityEngine.Resources. Files come from the Resources folder of the output (Game.csproj copies
// src/Resources there): any file "<path>.<ext>" is a TextAsset; "<path>.asset" is a ScriptableObject written as JSON,
// its class named by "m_Script" (else the type asked for) and its serialized fields filled from the other keys.
// Art (Sprite, Texture2D, AudioClip, Material, Font, and stand-in asset types) is a blank placeholder named after
// the path. A GameObject is the prefab registered with EngineLoop.RegisterPrefab under that path, else null with a warning.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly List<WeakReference<Object>> assets = new List<WeakReference<Object>>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/').Trim('/');
            var key = systemTypeInstance.FullName + "|" + path;
            Object found;
            if (loaded.TryGetValue(key, out found) && found != null) return found;
            found = Find(path, systemTypeInstance);
            // Finding nothing logs a warning here; Unity's Resources.Load returns null silently.
            if (found == null)
            {
                Debug.LogWarning("Resources.Load: nothing of type " + systemTypeInstance.Name + " at '" + path + "'" +
                    (typeof(GameObject).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(Object) ? " (no prefab registered with EngineLoop.RegisterPrefab)" : ""));
                return null;
            }
            loaded[key] = found;
            return found;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        // Everything of that type in the folder (and below): files, and the prefabs registered there.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/').Trim('/');
            var names = new List<string>();
            var dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                names.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta"))
                    .Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/')));
            names.AddRange(EngineLoop.prefabs.Keys.Where(k => path.Length == 0 || k.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)));
            return names.Distinct().OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load(n, systemTypeInstance)).Where(o => o != null).ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }


        // Every live object of that type: scene objects, prefabs and their components, and loaded or created assets.
        static Object[] FindObjectsOfTypeAll(Type type)
        {
            // Only this generic form is public in this stub; Unity also makes the Type overload
            // public.
            assets.RemoveAll(w => { Object o; return !w.TryGetTarget(out o) || o.destroyed; });
            var live = assets.Select(w => { Object o; w.TryGetTarget(out o); return o; });
            return EngineLoop.AllObjects().Concat(live).Where(type.IsInstanceOfType).Distinct().ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here: the step only drops entries whose object is collected or
            // destroyed, and the operation completes when EngineLoop runs the posted callback.
            // Unity's UnloadUnusedAssets frees assets that are no longer referenced.
            assets.RemoveAll(w => { Object o; return !w.TryGetTarget(out o) || o.destroyed; });
            var op = new AsyncOperation();
            EngineLoop.Post(op.Complete);
            return op;
        }

        internal static void Track(Object asset) { assets.Add(new WeakReference<Object>(asset)); }

        internal static void Reset()
        {
            loaded.Clear();
            assets.Clear();
        }

        static string FindFile(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(path);
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        static Object Find(string path, Type type)
        {
            GameObject prefab;
            if (EngineLoop.prefabs.TryGetValue(path, out prefab) && prefab != null)
            {
                if (type.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
            var file = FindFile(path);
            var ext = file == null ? "" : Path.GetExtension(file).ToLowerInvariant();
            var name = Path.GetFileName(path);
            Object result = null;
            if (ext == ".asset" && (type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)))
                result = ReadScriptableObject(File.ReadAllText(file), type);
            else if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
                result = new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(Sprite))
            {
                var texture = new Texture2D(2, 2) { name = name };
                result = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
            }
            else if (IsPlaceholderType(type))
                result = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            if (result != null) result.name = name;
            return result;
        }

        // Art and the stand-ins' own asset types get a blank placeholder; the game's own ScriptableObjects must be files.
        static bool IsPlaceholderType(Type type)
        {
            if (type.IsAbstract || type == typeof(Object) || type == typeof(TextAsset) || type == typeof(GameObject)) return false;
            return type.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(type);
        }

        // A .asset file: JSON of the serialized fields, with "m_Script" naming the ScriptableObject class.
        static ScriptableObject ReadScriptableObject(string json, Type asked)
        {
            var data = JObject.Parse(json);
            var scriptName = (string)data["m_Script"];
            // In Unity's .asset files, m_Script refers to a script by guid. Here it is a type's
            // full name, namespace included, looked up with Assembly.GetType in each loaded
            // assembly, and the first match wins.
            var type = scriptName == null ? asked : AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(scriptName)).FirstOrDefault(t => t != null);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Resources: the script '" + scriptName + "' of an asset is not a ScriptableObject class");
                return null;
            }
            data.Remove("m_Script");
            return ScriptableObject.CreateInstance(type, so => JsonConvert.PopulateObject(data.ToString(), so, FieldsOnly));
        }

        // Unity's serialization rule: public and [SerializeField] fields, no properties.
        static readonly JsonSerializerSettings FieldsOnly = new JsonSerializerSettings { ContractResolver = new SerializedFields() };

        class SerializedFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }
}
