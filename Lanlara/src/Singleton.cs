/*
 * Gives a MonoBehaviour type T one scene instance, found on first use and then cached.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;
	
	public static T Instance
	{
		get
		{
			if(instance == null)
			{
				// Unity treats a destroyed object as null here, so a destroyed instance is
				// searched for again.
				instance = (T) FindObjectOfType(typeof(T));
			}
			
			return instance;
		}
	}
}
