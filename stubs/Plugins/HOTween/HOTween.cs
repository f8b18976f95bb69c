// Stand-in for HOTween's HOTween: starts tweens that move named fields or properties of a target over frames.
using UnityEngine;

namespace Holoville.HOTween
{
    public class HOTween
    {
        private static HOTweenUpdater updater;

        /// <summary>Tweens each property named in p_parms from its current value to the given one.</summary>
        public static void To(object p_target, float p_duration, TweenParms p_parms)
        {
            Add(new Tween(p_target, p_duration, p_parms, false));
        }

        /// <summary>Sets each property named in p_parms to the given value at once, then tweens it back to where it was.</summary>
        public static void From(object p_target, float p_duration, TweenParms p_parms)
        {
            Add(new Tween(p_target, p_duration, p_parms, true));
        }

        /// <summary>
        /// A From tween with an elastic ease: the property starts at the given value and swings around its current one,
        /// with the given amplitude (times the distance) and period (seconds), settling at the current value.
        /// </summary>
        public static void Shake(object p_target, float p_duration, TweenParms p_parms, float p_shakeAmplitude, float p_shakePeriod)
        {
            Tween tween = new Tween(p_target, p_duration, p_parms, true);
            tween.SetShake(p_shakeAmplitude, p_shakePeriod);
            Add(tween);
        }

        private static void Add(Tween tween)
        {
            if (updater == null)
            {
                GameObject go = new GameObject("HOTween");
                Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<HOTweenUpdater>();
            }
            updater.tweens.Add(tween);
        }
    }
}
