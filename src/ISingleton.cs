using UnityEngine;

/// <summary>
/// A MonoBehaviour with one instance, made on a GameObject of its own on first use.
/// </summary>
public class ISingleton<T> : MonoBehaviour where T : ISingleton<T>, new() {

	private static T mInstance;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return mInstance;
		}
	}
}
