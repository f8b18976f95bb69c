// Stand-in for HOTween's Tweener: one running tween, setting its target's fields or properties by reflection each frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    internal class Tween
    {
        private class Prop
        {
            public FieldInfo field;
            public PropertyInfo property;
            public object from;
            public object to;
        }

        private readonly object target;
        private readonly float duration;
        private readonly EaseType easeType;
        private readonly TweenDelegate.TweenCallback onComplete;
        private readonly bool isFrom;
        private readonly List<Prop> props = new List<Prop>();
        private float delayLeft;
        private float elapsed;
        private bool started;
        private bool shake;
        private float shakeAmplitude;
        private float shakePeriod;
        internal readonly bool timeScaleIndependent;

        internal Tween(object target, float duration, TweenParms parms, bool isFrom)
        {
            this.target = target;
            this.duration = duration;
            this.isFrom = isFrom;
            easeType = parms.easeType;
            onComplete = parms.onComplete;
            delayLeft = parms.delay;
            timeScaleIndependent = parms.timeScaleIndependent;

            Type type = target.GetType();
            foreach (KeyValuePair<string, object> pair in parms.props)
            {
                Prop prop = new Prop();
                prop.property = type.GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance);
                if (prop.property == null)
                    prop.field = type.GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance);
                if (prop.field == null && prop.property == null)
                    throw new ArgumentException("HOTween: " + type.Name + " has no public field or property named " + pair.Key);
                object value = Coerce(prop, pair.Value);
                if (isFrom)
                {
                    // A From tween jumps to the given value now and goes back to the current one.
                    prop.from = value;
                    prop.to = Get(prop);
                    Set(prop, prop.from);
                }
                else
                {
                    prop.to = value;
                }
                props.Add(prop);
            }
        }

        internal void SetShake(float amplitude, float period)
        {
            shake = true;
            shakeAmplitude = amplitude;
            shakePeriod = period;
        }

        /// <summary>Moves the tween on by dt seconds; false once it has ended (or its target is gone).</summary>
        internal bool Advance(float dt)
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                return false;

            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f)
                    return true;
                dt = -delayLeft;
            }
            if (!started)
            {
                started = true;
                if (!isFrom)
                {
                    foreach (Prop prop in props)
                        prop.from = Get(prop);
                }
            }

            elapsed += dt;
            bool done = elapsed >= duration;
            float t = done ? 1f : Ease(elapsed);
            foreach (Prop prop in props)
                Set(prop, done ? prop.to : Lerp(prop.from, prop.to, t));

            if (done && onComplete != null)
                onComplete();
            return !done;
        }

        private float Ease(float time)
        {
            float t = duration > 0f ? time / duration : 1f;
            if (shake)
                return Elastic(time);
            switch (easeType)
            {
                case EaseType.EaseInQuad:
                    return t * t;
                case EaseType.EaseOutBack:
                    {
                        const float s = 1.70158f;
                        t -= 1f;
                        return t * t * ((s + 1f) * t + s) + 1f;
                    }
                case EaseType.EaseOutBounce:
                    if (t < 1f / 2.75f)
                        return 7.5625f * t * t;
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return -t * (t - 2f);
            }
        }

        // Elastic ease out over the whole change (1): oscillates with the given period in seconds, decaying to 1.
        private float Elastic(float time)
        {
            if (time <= 0f || duration <= 0f)
                return 0f;
            float p = shakePeriod > 0f ? shakePeriod : duration * 0.3f;
            float a = shakeAmplitude;
            float s;
            if (a < 1f)
            {
                a = 1f;
                s = p / 4f;
            }
            else
            {
                s = (float)(p / (2.0 * Math.PI) * Math.Asin(1.0 / a));
            }
            return a * (float)Math.Pow(2, -10f * time / duration) * (float)Math.Sin((time - s) * (2.0 * Math.PI) / p) + 1f;
        }

        private static object Lerp(object from, object to, float t)
        {
            if (to is Vector3)
            {
                Vector3 a = (Vector3)from;
                return a + ((Vector3)to - a) * t;
            }
            if (to is float)
                return (float)from + ((float)to - (float)from) * t;
            if (to is int)
                return (int)Math.Round((int)from + ((int)to - (int)from) * t);
            if (to is Vector2)
            {
                Vector2 a = (Vector2)from;
                Vector2 b = (Vector2)to;
                return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
            }
            if (to is Color)
            {
                Color a = (Color)from;
                Color b = (Color)to;
                return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
            }
            if (to is Quaternion)
                return Quaternion.Lerp((Quaternion)from, (Quaternion)to, t);
            // The real HOTween also tweens Rect, Vector4, strings and other types through its
            // plug-ins; here any type not listed above throws.
            throw new NotSupportedException("HOTween: cannot tween a value of type " + to.GetType().Name);
        }

        private object Get(Prop prop)
        {
            return prop.field != null ? prop.field.GetValue(target) : prop.property.GetValue(target, null);
        }

        // A number given for a property of another number type (an int for a float) is converted to the property's type.
        private static object Coerce(Prop prop, object value)
        {
            Type type = prop.field != null ? prop.field.FieldType : prop.property.PropertyType;
            if (value != null && value.GetType() != type && type.IsPrimitive && value is IConvertible)
                return Convert.ChangeType(value, type);
            return value;
        }

        private void Set(Prop prop, object value)
        {
            if (prop.field != null)
                prop.field.SetValue(target, value);
            else
                prop.property.SetValue(target, value, null);
        }
    }
}
