// Stand-in for Anti-Cheat Toolkit's ObscuredCheatingDetector: keeps the callback; there is no memory tampering to detect here, so it is never called.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public class ObscuredCheatingDetector
    {
        private static Action onDetection;

        public static void StartDetection(Action callback)
        {
            onDetection = callback;
        }
    }
}
