// Stand-in for the IndieStar cross-promotion SDK's IndieStarForAOS: a shown popup closes one frame later and tells the registered close handler.
using System;
using UnityEngine;

namespace IndieStarUnity
{
    public class IndieStarForAOS
    {
        static IndieStarForAOS s_Instance;

        string m_CloseHandlerObject;
        string m_CloseHandlerMethod;

        public static IndieStarForAOS instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new IndieStarForAOS();
                return s_Instance;
            }
        }

        public void StartIndieStar(string key, string packageName)
        {
            Console.WriteLine("[IndieStar] StartIndieStar(" + key + ", " + packageName + ")");
        }

        // The method named here, on the GameObject named here, is sent the close of each popup.
        public void RegisterPopupCloseHandler(string gameObjectName, string methodName)
        {
            m_CloseHandlerObject = gameObjectName;
            m_CloseHandlerMethod = methodName;
        }

        public void PopupOnIndieStar()
        {
            showPopup("PopupOnIndieStar");
        }

        public void MoreGameOnIndieStar()
        {
            showPopup("MoreGameOnIndieStar");
        }

        public void MoreGameSimpleOnIndieStar()
        {
            showPopup("MoreGameSimpleOnIndieStar");
        }

        public void CoverFlowOnIndieStar()
        {
            showPopup("CoverFlowOnIndieStar");
        }

        void showPopup(string kind)
        {
            Console.WriteLine("[IndieStar] " + kind + "()");
            string objectName = m_CloseHandlerObject;
            string methodName = m_CloseHandlerMethod;
            StandInUpdater.NextFrame(() =>
            {
                if (string.IsNullOrEmpty(objectName) || string.IsNullOrEmpty(methodName))
                    return;
                GameObject target = GameObject.Find(objectName);
                if (target != null)
                    target.BroadcastMessage(methodName, "close", SendMessageOptions.DontRequireReceiver);
            });
        }
    }
}
