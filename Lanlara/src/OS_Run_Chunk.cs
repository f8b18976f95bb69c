/*
 * Builds a chunk's navigation map on its first Update. After that, the first time the commander
 * climbs above the chunk's origin, it turns on the restriction flag on the commander's nav agent,
 * and it does this only once. OS_RunController.genChunk turns the flag off again when the next
 * chunk is built.
 */
using UnityEngine;

public class OS_Run_Chunk : MonoBehaviour
{
    private bool isMapGenerated;

    public float chunkLength = 60f;

    void Start()
    {
    }

    bool navAgentRestrictTriggered;

    void Update()
    {
        if (!isMapGenerated)
        {
            isMapGenerated = true;
            // This runs on the frame after instantiation, so PolyNav2D.current must already be set
            // by then.
            PolyNav2D.current.GenerateMap();
        }
        else
        {
            if (OS_ForcesController.instance.commander != null && OS_ForcesController.instance.commander.navAgent != null && navAgentRestrictTriggered == false)
            {
                if (OS_ForcesController.instance.commander.transform.position.y > transform.position.y)
                {
                    navAgentRestrictTriggered = true;
                    OS_ForcesController.instance.commander.navAgent.shouldRestrict = true;
                }
            }
        }
    }
}
