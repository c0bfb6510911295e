using UnityEngine;

/// <summary>
/// Base of the game's one-of-a-kind components. Instance is the scene's object of type T if there is
/// one, else a new GameObject named after the type carrying it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance (scene switch) compares equal to null, so it is looked up again.
			if(instance == null)
			{
				instance = FindObjectOfType<T>();
				if(instance == null)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					instance = obj.AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
