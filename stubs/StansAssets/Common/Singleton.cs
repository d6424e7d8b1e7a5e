// Stand-in for Stan's Assets SA.Common.Pattern.Singleton<T>: a MonoBehaviour singleton. Instance finds
// the live object of T or creates a GameObject holding a new T (kept across scene loads).
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Object.FindObjectOfType<T>();
					if (_instance == null)
					{
						var go = new GameObject(typeof(T).Name);
						Object.DontDestroyOnLoad(go);
						_instance = go.AddComponent<T>();
					}
				}
				return _instance;
			}
		}

		public static bool HasInstance
		{
			get { return _instance != null; }
		}
	}
}
