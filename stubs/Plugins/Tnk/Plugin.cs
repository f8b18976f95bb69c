// Stand-in for the Tnk SDK's TnkAd.Plugin: a prepared ad is always loaded one frame later; a shown ad is shown, completed and closed one frame later, through the named EventHandler.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TnkAd
{
    public class Plugin
    {
        static Plugin s_Instance;

        // Which handler object (by name) prepared each ad placement (logic name).
        readonly Dictionary<string, string> m_HandlerByLogicName = new Dictionary<string, string>();

        public static Plugin Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new Plugin();
                return s_Instance;
            }
        }

        /// <summary>
        /// Only logged; no Tnk SDK is set up with this app id.
        /// </summary>
        public void initInstance(string appId)
        {
            Console.WriteLine("[Tnk] initInstance(" + appId + ")");
        }

        public void applicationStarted()
        {
            Console.WriteLine("[Tnk] applicationStarted()");
        }

        public void setUserName(string userName)
        {
            Console.WriteLine("[Tnk] setUserName(" + userName + ")");
        }

        public void prepareInterstitialAd(string logicName, string handlerName)
        {
            Console.WriteLine("[Tnk] prepareInterstitialAd(" + logicName + ", " + handlerName + ")");
            prepare(logicName, handlerName);
        }

        public void prepareVideoAd(string logicName, string handlerName)
        {
            Console.WriteLine("[Tnk] prepareVideoAd(" + logicName + ", " + handlerName + ")");
            prepare(logicName, handlerName);
        }

        public void showInterstitialAd(string logicName)
        {
            Console.WriteLine("[Tnk] showInterstitialAd(" + logicName + ")");
            show(logicName, false);
        }

        public void showVideoAd(string logicName)
        {
            Console.WriteLine("[Tnk] showVideoAd(" + logicName + ")");
            show(logicName, true);
        }

        /// <summary>
        /// Only logged; Tnk's opens its list of ads under this title.
        /// </summary>
        public void showAdList(string title)
        {
            Console.WriteLine("[Tnk] showAdList(" + title + ")");
        }

        void prepare(string logicName, string handlerName)
        {
            m_HandlerByLogicName[logicName] = handlerName;
            StandInUpdater.NextFrame(() =>
            {
                EventHandler handler = findHandler(handlerName);
                if (handler != null)
                    handler.onLoad();
            });
        }

        void show(string logicName, bool video)
        {
            string handlerName;
            if (!m_HandlerByLogicName.TryGetValue(logicName, out handlerName))
                return;
            StandInUpdater.NextFrame(() =>
            {
                EventHandler handler = findHandler(handlerName);
                if (handler == null)
                    return;
                handler.onShow();
                // Always reported as not skipped here, whereas a real viewer may skip.
                if (video)
                    handler.onVideoCompleted(false);
                handler.onClose(0);
            });
        }

        static EventHandler findHandler(string handlerName)
        {
            GameObject go = GameObject.Find(handlerName);
            return go != null ? go.GetComponent<EventHandler>() : null;
        }
    }
}
