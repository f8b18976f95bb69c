using UnityEngine;

public class ActiveSelectiveNativePlatform : MonoBehaviour {
    public enum OS {
		ios,
		android
	};

    public OS os;

	void Awake()
	{
		switch (os) {
			case OS.android:
#if UNITY_ANDROID
#else
						gameObject.SetActive(false);
#endif
						break;
			case OS.ios:
#if UNITY_IPHONE
#else
						gameObject.SetActive(false);
#endif
						break;
		}
	}
}
