/*
 * Gives a death effect a random spin, then returns it through ObjectPoolController after delay
 * seconds.
 */
using UnityEngine;
public class OS_SolderDeadEffect : MonoBehaviour
{
    public float delay;
    void Start()
    {
        transform.Rotate(new Vector3(0, 0, Random.Range(0f, 360f)));
        Invoke("destroy", delay);
    }
    void destroy()
    {
        ObjectPoolController.Destroy(gameObject);
    }
}
