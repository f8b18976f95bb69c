/*
 * Keeps one persistent object named after its own type, destroying any second copy found under
 * that name, and logs registration.
 */
using UnityEngine;

public class BRANELORApns : MonoBehaviour
{
    void Awake()
    {
        if (GameObject.Find(this.GetType().ToString()))
        {
            Destroy(this.gameObject);
        }

        print("APNS register");

        gameObject.name = GetType().ToString();
        DontDestroyOnLoad(this);
    }
}
