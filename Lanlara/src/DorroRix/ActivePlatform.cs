/*
 * Keeps its GameObject active only when activePlatform is BRANELOR_BCONFIG_FB;
 * BRANELOR_BCONFIG_KAKAO deactivates it in Awake.
 */
using UnityEngine;

using DorroRix;

namespace DorroRix
{
    public class ActivePlatform : MonoBehaviour
    {

        public enum ACTIVE_PLATFORM
        {
            BRANELOR_BCONFIG_FB,
            BRANELOR_BCONFIG_KAKAO,
        }

        public ACTIVE_PLATFORM activePlatform;

        // Use this for initialization
        void Awake()
        {
            // Unity calls Awake only on active objects, so in practice this switch can turn an
            // object off but not on.
            switch (activePlatform)
            {
                case ACTIVE_PLATFORM.BRANELOR_BCONFIG_FB:
                    {
                        gameObject.SetActive(true);
                        break;
                    }

                case ACTIVE_PLATFORM.BRANELOR_BCONFIG_KAKAO:
                    {
                        gameObject.SetActive(false);
                        break;
                    }
            }
        }


    }
}
