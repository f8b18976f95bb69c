/*
 * Shows this object's children only while its particle system is active. They switch on once
 * particleCount exceeds turnOnCount and switch off when emission is disabled.
 */
using DorroRix;
using UnityEngine;

public class OS_ToggleWithParticleSystem : MonoBehaviour
{
    public ParticleSystem particleSys;
    public int turnOnCount;
    private bool lastState;
    // Use this for initialization
    void Start()
    {
        // Replaces any particleSys set in the Inspector with this object's own ParticleSystem.
        particleSys = GetComponent<ParticleSystem>();
        lastState = false;
        childSet(false);

    }

    // Update is called once per frame
    void Update()
    {
        if (lastState == false)
        {
            // The test is strictly greater: with turnOnCount 0, a single particle is enough.
            if (particleSys.particleCount > turnOnCount)
            {
                lastState = true;
                childSet(lastState);
            }
        }
        else
        {
            if (GetComponent<ParticleSystem>().enableEmission == false)
            {
                lastState = false;
                childSet(lastState);
            }
        }

    }

    void childSet(bool val)
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(val);
        }
    }
}
