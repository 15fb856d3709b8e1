using UnityEngine;

/// <summary>
/// Gives one shared instance of T: the live object of type T in the scene, else a new object
/// that holds one.
/// </summary>
public class SingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if(instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if(instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
