/*
 * Returns a pooled particle object to ObjectPoolController once its particle system's duration has
 * passed since it was last enabled.
 */
using UnityEngine;

public class BRANELORForceDestroySuriken : MonoBehaviour {

    float lifeTime;
    float elapsed;

    void Awake()
    {
        this.lifeTime = GetComponent<ParticleSystem>().duration;
        this.elapsed = 0; 
    }
    void OnEnable()
    {
        // Resetting here makes each reuse from the pool start a full lifetime.
        this.elapsed = 0;
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        this.elapsed += Time.deltaTime;

        // The check is strictly greater: with a duration of 2, the object goes back after more
        // than 2 seconds have accumulated.
        if (this.elapsed > this.lifeTime)
            ObjectPoolController.Destroy(this.gameObject);
    }
}
