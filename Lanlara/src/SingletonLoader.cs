/*
 * Spawns copies of prefabs that should exist once, skipping any whose name matches an active
 * GameObject, and then removes itself. Awake handles the general list and the Android list. Start
 * waits one frame before handling the delayed list, then waits one more frame and destroys the
 * loader. Every copy is renamed to its prefab's name, which the name check depends on.
 */
using UnityEngine;
using System.Collections;

public class SingletonLoader : MonoBehaviour {
	public GameObject[] singletonGameObjects;
	public GameObject[] singletonsGameObjects_IOS;
	public GameObject[] singletonsGameObjects_Android;
    public GameObject[] delayedSingletonGameObjects;
    void Awake()
	{
        if (AppConfig.isSandBox)
        {
            print("SingletonLoader");
        }
           
        foreach ( GameObject _obj in singletonGameObjects)
		{
            if (AppConfig.isSandBox)
            {
                print(_obj.name + "find:" + GameObject.Find(_obj.name));
            }
            // GameObject.Find only sees active objects, so an existing but inactive copy does not
            // stop a second one being made.
            if ( !GameObject.Find( _obj.name ) )
            {
                if (AppConfig.isSandBox)
                {
                    print("create:" + _obj.name);
                }
                GameObject _setObject = (GameObject)Instantiate( _obj );
                // Instantiate appends "(Clone)" to the name; restoring the prefab name lets later
                // Find calls, including on other loaders, detect this copy.
                _setObject.name = _obj.name;
            }
		}

        foreach (GameObject _obj in singletonsGameObjects_Android)
        {
            if (!GameObject.Find(_obj.name))
            {
                GameObject _setObject = (GameObject)Instantiate(_obj);
                _setObject.name = _obj.name;
            }
        }
        
	}
    IEnumerator Start()
    {
        yield return null;
        foreach (GameObject _obj in delayedSingletonGameObjects)
        {
            if (AppConfig.isSandBox)
            {
                print(_obj.name + "find:" + GameObject.Find(_obj.name));
            }
            if (!GameObject.Find(_obj.name))
            {
                if (AppConfig.isSandBox)
                {
                    print("create:" + _obj.name);
                }
                GameObject _setObject = (GameObject)Instantiate(_obj);
                _setObject.name = _obj.name;
            }
        }

        yield return null;

        // Destroys only the loader itself; the spawned copies are separate objects and remain.
        DestroyObject(gameObject);

    }
}
