// Stand-in for HOTween's TweenParms: the chainable settings of one tween (properties, ease, delay, update type, end callback).
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType easeType = EaseType.EaseOutQuad;
        internal float delay;
        internal bool timeScaleIndependent;
        internal TweenDelegate.TweenCallback onComplete;

        /// <summary>Adds a field or property of the target to tween, with its end value (its start value for From).</summary>
        public TweenParms Prop(string p_propName, object p_endVal)
        {
            props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
            return this;
        }

        public TweenParms Ease(EaseType p_easeType)
        {
            easeType = p_easeType;
            return this;
        }

        public TweenParms Delay(float p_delay)
        {
            delay = p_delay;
            return this;
        }

        public TweenParms UpdateType(UpdateType p_updateType)
        {
            timeScaleIndependent = p_updateType == Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
        {
            onComplete = p_function;
            return this;
        }
    }
}
