// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: there is no Java VM here (the game runs as in the
// Linux editor), so creating one fails with an exception, as outside Android; the game calls them on Android paths only.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new UnityException("AndroidJavaObject " + className + ": Java objects exist only on Android.");
        }

        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
