// Stand-in for Unity's UnityEditor namespace: the game's editor code only marks a settings asset as
// changed. There is no asset database here; the change is logged.
namespace UnityEditor
{
    public static class EditorUtility
    {
        public static void SetDirty(UnityEngine.Object target)
        {
            UnityEngine.Debug.Log("EditorUtility.SetDirty: " + (target == null ? "null" : target.name));
        }
    }
}
