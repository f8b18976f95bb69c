/*
 * Keeps its GameObject active only for the PUB_TRINITI setting; PUB_CAWKR deactivates it in Awake.
 */
using UnityEngine;

using DorroRix;

namespace DorroRix
{
    public class ActivePublisher : MonoBehaviour
    {

        public enum ACTIVE_PLATFORM
        {
            PUB_TRINITI,
            PUB_CAWKR,
        }

        public ACTIVE_PLATFORM activePlatform;

        // Use this for initialization
        void Awake()
        {
            // Awake runs only on active objects, so in practice this switch can turn an object off
            // but not on.
            switch (activePlatform)
            {
                case ACTIVE_PLATFORM.PUB_TRINITI:
                    {
                        gameObject.SetActive(true);
                        break;
                    }

                case ACTIVE_PLATFORM.PUB_CAWKR:
                    {
                        gameObject.SetActive(false);
                        break;
                    }
            }
        }


    }
}
