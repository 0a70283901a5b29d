// Replacement for the outside tweening library XNATweener (not served by any registry): the
// easing curves the comic player binds by name (Transition type and EaseIn/EaseOut/EaseInOut),
// written from Robert Penner's published easing equations.
using System;

namespace XNATweener
{
    public static class Linear
    {
        public static float EaseIn(float t, float b, float c, float d)
        {
            return c * t / d + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            return c * t / d + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            return c * t / d + b;
        }
    }

    public static class Quadratic
    {
        public static float EaseIn(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            t /= d;
            return -c * t * (t - 2) + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            t /= d / 2;
            if (t < 1)
                return c / 2 * t * t + b;
            t -= 1;
            return -c / 2 * (t * (t - 2) - 1) + b;
        }
    }

    public static class Cubic
    {
        public static float EaseIn(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t * t + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            t = t / d - 1;
            return c * (t * t * t + 1) + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            t /= d / 2;
            if (t < 1)
                return c / 2 * t * t * t + b;
            t -= 2;
            return c / 2 * (t * t * t + 2) + b;
        }
    }

    public static class Quartic
    {
        public static float EaseIn(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t * t * t + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            t = t / d - 1;
            return -c * (t * t * t * t - 1) + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            t /= d / 2;
            if (t < 1)
                return c / 2 * t * t * t * t + b;
            t -= 2;
            return -c / 2 * (t * t * t * t - 2) + b;
        }
    }

    public static class Quintic
    {
        public static float EaseIn(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t * t * t * t + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            t = t / d - 1;
            return c * (t * t * t * t * t + 1) + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            t /= d / 2;
            if (t < 1)
                return c / 2 * t * t * t * t * t + b;
            t -= 2;
            return c / 2 * (t * t * t * t * t + 2) + b;
        }
    }

    public static class Sinusoidal
    {
        public static float EaseIn(float t, float b, float c, float d)
        {
            return -c * (float)Math.Cos(t / d * (Math.PI / 2)) + c + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            return c * (float)Math.Sin(t / d * (Math.PI / 2)) + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            return -c / 2 * ((float)Math.Cos(Math.PI * t / d) - 1) + b;
        }
    }

    public static class Exponential
    {
        public static float EaseIn(float t, float b, float c, float d)
        {
            return t == 0 ? b : c * (float)Math.Pow(2, 10 * (t / d - 1)) + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            return t == d ? b + c : c * (-(float)Math.Pow(2, -10 * t / d) + 1) + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            if (t == 0)
                return b;
            if (t == d)
                return b + c;
            t /= d / 2;
            if (t < 1)
                return c / 2 * (float)Math.Pow(2, 10 * (t - 1)) + b;
            t -= 1;
            return c / 2 * (-(float)Math.Pow(2, -10 * t) + 2) + b;
        }
    }

    public static class Circular
    {
        public static float EaseIn(float t, float b, float c, float d)
        {
            t /= d;
            return -c * ((float)Math.Sqrt(1 - t * t) - 1) + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            t = t / d - 1;
            return c * (float)Math.Sqrt(1 - t * t) + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            t /= d / 2;
            if (t < 1)
                return -c / 2 * ((float)Math.Sqrt(1 - t * t) - 1) + b;
            t -= 2;
            return c / 2 * ((float)Math.Sqrt(1 - t * t) + 1) + b;
        }
    }

    /// <summary>
    /// Penner's elastic curves with their default period (0.3 of the duration, 0.45 for InOut)
    /// and an amplitude equal to the change.
    /// </summary>
    public static class Elastic
    {
        public static float EaseIn(float t, float b, float c, float d)
        {
            if (t == 0)
                return b;
            t /= d;
            if (t == 1)
                return b + c;
            float p = d * 0.3f;
            float s = p / 4;
            t -= 1;
            return -(c * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p)) + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            if (t == 0)
                return b;
            t /= d;
            if (t == 1)
                return b + c;
            float p = d * 0.3f;
            float s = p / 4;
            return c * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            if (t == 0)
                return b;
            t /= d / 2;
            if (t == 2)
                return b + c;
            float p = d * (0.3f * 1.5f);
            float s = p / 4;
            t -= 1;
            if (t < 0)
                return -0.5f * (c * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p)) + b;
            return c * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p) * 0.5f + c + b;
        }
    }

    /// <summary>
    /// Penner's back curves with the usual overshoot of 1.70158 (about 10 percent).
    /// </summary>
    public static class Back
    {
        const float S = 1.70158f;

        public static float EaseIn(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t * ((S + 1) * t - S) + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            t = t / d - 1;
            return c * (t * t * ((S + 1) * t + S) + 1) + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            float s = S * 1.525f;
            t /= d / 2;
            if (t < 1)
                return c / 2 * (t * t * ((s + 1) * t - s)) + b;
            t -= 2;
            return c / 2 * (t * t * ((s + 1) * t + s) + 2) + b;
        }
    }

    public static class Bounce
    {
        public static float EaseOut(float t, float b, float c, float d)
        {
            t /= d;
            if (t < 1 / 2.75f)
                return c * (7.5625f * t * t) + b;
            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return c * (7.5625f * t * t + 0.75f) + b;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return c * (7.5625f * t * t + 0.9375f) + b;
            }
            t -= 2.625f / 2.75f;
            return c * (7.5625f * t * t + 0.984375f) + b;
        }

        public static float EaseIn(float t, float b, float c, float d)
        {
            return c - EaseOut(d - t, 0, c, d) + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            if (t < d / 2)
                return EaseIn(t * 2, 0, c, d) * 0.5f + b;
            return EaseOut(t * 2 - d, 0, c, d) * 0.5f + c * 0.5f + b;
        }
    }
}
