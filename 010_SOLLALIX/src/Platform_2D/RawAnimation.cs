/*
 * Wraps a single WPF AnimationTimeline and exposes its timing settings (name, begin time,
 * duration, auto-reverse and repeat) as properties and setters that write straight through to that
 * timeline. Nothing is stored here besides the timeline reference, so several wrappers around the
 * same timeline see each other's changes. The duration and repeat setters all funnel into one
 * four-part SetDuration and one private Repeat. The target path is attached through Storyboard's
 * attached property so the timeline can run inside a storyboard. After Close the reference is gone
 * and every member throws.
 */
using SOLLALIX.Model_Core;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace SOLLALIX.Platform_2D
{
    public class RawAnimation
    {
        private const string Name = "RawAnimation";
        //==== Basic
        protected internal AnimationTimeline fwAnimation { get; private set; }
        //==== Property
        public bool atForever
        {
            // Compared with Forever, so both a count-based and a time-based repeat read false.
            get { return (fwAnimation.RepeatBehavior.Equals(RepeatBehavior.Forever)); }
        }
        public double atRepeat
        {
            // RepeatBehavior.Count throws when the repeat is Forever or a time span, so read this
            // only after Repeat(double) or Repeat(false).
            get { return (fwAnimation.RepeatBehavior.Count); }
        }
        public string atName
        {
            get { return (fwAnimation.Name); }
            set { fwAnimation.Name = value; }
        }
        public TimeSpan? atBeginTime
        {
            get { return (fwAnimation.BeginTime); }
            set { fwAnimation.BeginTime = value; }
        }
        public TimeSpan? atEndTime
        {
            get
            {
                TimeSpan? tsBegin = atBeginTime;
                TimeSpan tsDuration = atDuration.TimeSpan;
                // Begin plus duration, e.g. begin 2 s and duration 500 ms gives 2.5 s; reading the
                // duration's TimeSpan throws when it is Automatic or Forever, even when begin is
                // null.
                return (tsBegin == null ? null : tsBegin + tsDuration);
            }
        }
        public Duration atDuration
        {
            get { return (fwAnimation.Duration); }
        }
        public bool atReverse
        {
            get { return (fwAnimation.AutoReverse); }
            set { fwAnimation.AutoReverse = value; }
        }
        //==== Method
        public bool SetSecond(int parSecond)
        {
            return (SetDuration(0, 0, parSecond, 0));
        }
        public bool SetMiliSecond(int parMiliSecs)
        {
            return (SetDuration(0, 0, 0, parMiliSecs));
        }
        public bool SetDuration(int parSecond, int parMiliSecs)
        {
            return (SetDuration(0, 0, parSecond, parMiliSecs));
        }
        public bool SetDuration(int parHour, int parMinute, int parSecond, int parMiliSecs)
        {
            // Days are fixed at zero and overflowing parts carry over, so 0, 0, 90, 0 becomes 1
            // min 30 s.
            TimeSpan tsDuration = new TimeSpan(0, parHour, parMinute, parSecond, parMiliSecs);
            // Duration() takes the absolute value, so a negative input such as -2 s is stored as 2
            // s.
            fwAnimation.Duration = tsDuration.Duration();
            return (true);
        }
        public bool Repeat(double parRepeat)
        {
            // RepeatBehavior rejects negative, NaN or infinite counts with an exception that is
            // not caught here; a count of 0.5 plays half the timeline.
            return (Repeat(new RepeatBehavior(parRepeat)));
        }
        public bool Repeat(bool parForever)
        {
            bool blResult = false;
            if (parForever)
                blResult = Repeat(RepeatBehavior.Forever);
            else
                blResult = Repeat(1);
            return (blResult);
        }
        public bool SetTargetPath(string parPropertyPath)
        {
            bool blResult = false;
            try
            {
                // Any exception from building or attaching the path is reported through
                // ShowException and turns into false.
                Storyboard.SetTargetProperty(fwAnimation, new PropertyPath(parPropertyPath));
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetTargetPath");
            }
            return (blResult);
        }
        #region ==== Private ====
        private bool Repeat(RepeatBehavior parRepeat)
        {
            fwAnimation.RepeatBehavior = parRepeat;
            return (true);
        }
        #endregion
        //==== Constructor
        public RawAnimation(AnimationTimeline parAnimation)
        {
            fwAnimation = parAnimation;
        }
        //==== Destructor
        public virtual void Close()
        {
            // Afterwards every property and method dereferences null, so the wrapper must not be
            // used again.
            fwAnimation = null;
        }
    }
}
