// Replacement for the outside tweening library XNATweener (not served by any registry): a small
// stand-in written from this game's callers, with only the members they use.
using System;

namespace XNATweener
{
    /// <summary>
    /// Easing curve in Robert Penner's form: t is the time elapsed, b the start value, c the change
    /// from start to end and d the duration, t and d in the same unit.
    /// </summary>
    public delegate float TweeningFunction(float t, float b, float c, float d);

    /// <summary>
    /// Moves one value from a start to an end over a duration along an easing curve.
    /// </summary>
    public class Tweener
    {
        float from_;
        float change_;
        float duration_;
        float elapsed_;
        float position_;
        TweeningFunction tweeningFunction_;

        public Tweener(float from, float to, TimeSpan duration, TweeningFunction tweeningFunction)
        {
            from_ = from;
            change_ = to - from;
            duration_ = (float)duration.TotalSeconds;
            tweeningFunction_ = tweeningFunction;
            position_ = from;
        }

        /// <summary>
        /// Current value of the tween.
        /// </summary>
        public float Position
        {
            get { return position_; }
        }

        /// <summary>
        /// Advances the tween by the given time. Once the duration is reached the value stays at
        /// the end value.
        /// </summary>
        public void OneTimeUpdate(TimeSpan elapsed)
        {
            elapsed_ += (float)elapsed.TotalSeconds;
            if (elapsed_ >= duration_)
            {
                elapsed_ = duration_;
                position_ = from_ + change_;
            }
            else
                position_ = tweeningFunction_(elapsed_, from_, change_, duration_);
        }
    }
}
