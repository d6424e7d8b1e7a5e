// Stand-in for Unity's AssetBundle, Physics2D/Collider2D and the immediate-mode GUI. A bundle is a
// file under the given path: a missing file gives null, an existing one hands out blank assets named
// after what is asked. Colliders are circles hit-tested for real. A GUI button is pressed only when
// GUI.Press names it.
using System;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle { name = Path.GetFileName(path) };
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        // The radius scales with the larger of the object's x and y scale, as in Unity.
        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            Vector2 center = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return (point - center).sqrMagnitude <= r * r;
        }
    }

    public static class Physics2D
    {
        // The first enabled collider of an active object that holds the point, else null.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.isActiveAndEnabled && c.OverlapPoint(point)) return c;
            }
            return null;
        }
    }

    public static class GUI
    {
        static string pressed;

        // Stand-in API: a tap on the on-screen button labelled text; the next GUI.Button drawn with that label
        // (in OnGUI, sent each frame after LateUpdate) returns true once.
        public static void Press(string text) { pressed = text; }

        public static bool Button(Rect position, string text)
        {
            if (pressed == null || pressed != text) return false;
            pressed = null;
            return true;
        }
    }
}
