// Stand-in for HOTween's hidden updater object: a component that advances every running tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
    internal class HOTweenUpdater : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        private void Update()
        {
            // Callbacks may start new tweens: work on a copy, keep the ones still running.
            Tween[] running = tweens.ToArray();
            foreach (Tween tween in running)
            {
                float dt = tween.timeScaleIndependent ? Time.unscaledDeltaTime : Time.deltaTime;
                if (!tween.Advance(dt))
                    tweens.Remove(tween);
            }
        }
    }
}
