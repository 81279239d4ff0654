using UnityEngine;

/// <summary>
/// Instance is the live T among the loaded objects, looked up when first asked and again once the
/// one it had is destroyed. When there is none, a new object carrying a T is made and kept across
/// scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					instance = singleton.AddComponent<T>();
					DontDestroyOnLoad(singleton);
				}
			}
			return instance;
		}
	}

	protected virtual void OnApplicationQuit()
	{
	}
}
