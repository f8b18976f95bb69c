// Stand-in for the Igaworks (Adbrix) Android plug-in IgaworksUnityPluginAOS: sessions and tracked events are logged.
using System;

namespace IgaworksUnityAOS
{
    /// <summary>
    /// Unlike the real plug-in, no call reaches native Android code, so no session or event is
    /// reported anywhere.
    /// </summary>
    public static class IgaworksUnityPluginAOS
    {
        public static void InitPlugin()
        {
            Console.WriteLine("[Igaworks] InitPlugin()");
        }

        public static class Common
        {
            public static void startSession()
            {
                Console.WriteLine("[Igaworks] Common.startSession()");
            }

            public static void endSession()
            {
                Console.WriteLine("[Igaworks] Common.endSession()");
            }
        }

        public static class Adbrix
        {
            public static void firstTimeExperience(string activityName)
            {
                Console.WriteLine("[Igaworks] Adbrix.firstTimeExperience(" + activityName + ")");
            }

            public static void retention(string activityName)
            {
                Console.WriteLine("[Igaworks] Adbrix.retention(" + activityName + ")");
            }

            public static void purchase(string orderId, string productId, string productName, double price, int quantity, string currency, string category)
            {
                Console.WriteLine("[Igaworks] Adbrix.purchase(" + orderId + ", " + productId + ", " + productName + ", " + price + ", " + quantity + ", " + currency + ", " + category + ")");
            }
        }
    }
}
