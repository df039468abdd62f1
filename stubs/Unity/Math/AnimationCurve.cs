// Stand-in for Unity's AnimationCurve, Keyframe and WrapMode: keys joined by cubic Hermite segments, as the inspector draws them.
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        /// <summary>
        /// Unlike Unity, whose keys property hands out a copy, this field holds the caller's array,
        /// so editing its elements changes the curve at once.
        /// </summary>
        public Keyframe[] keys;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public int length { get { return keys.Length; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            // With timeStart equal to timeEnd this stub divides by zero and keeps two keys, where
            // Unity returns a one-key curve.
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            Keyframe first = keys[0];
            Keyframe last = keys[keys.Length - 1];
            float span = last.time - first.time;
            if (time > last.time && span > 0f)
            {
                if (postWrapMode == WrapMode.Loop)
                {
                    time = first.time + (time - first.time) % span;
                }
                else if (postWrapMode == WrapMode.PingPong)
                {
                    float t = (time - first.time) % (2f * span);
                    time = first.time + (t > span ? 2f * span - t : t);
                }
            }
            if (time <= first.time)
            {
                return first.value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe k0 = keys[i - 1];
                Keyframe k1 = keys[i];
                if (time <= k1.time)
                {
                    float dt = k1.time - k0.time;
                    float t = (time - k0.time) / dt;
                    float t2 = t * t;
                    float t3 = t2 * t;
                    return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * dt * k0.outTangent
                        + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
                }
            }
            return last.value;
        }
    }
}
