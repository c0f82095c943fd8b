/*
 * Wraps a WPF Storyboard: adds and removes child animations, starts and stops it, and relays its
 * Completed event through a public delegate field. Child access builds fresh wrappers or casts
 * directly, so the storyboard's children hold all state. RawAnimeTransform extends this class and
 * works on fwStoryboard directly.
 */
using SOLLALIX.Model_Core;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace SOLLALIX.Platform_2D
{
    public class RawStoryboard
    {
        private const string Name = "RawStoryboard";
        //==== Basic
        internal Storyboard fwStoryboard { get; private set; }
        //==== Property
        public RawAnimation this[int index]
        {
            // A new wrapper per read; a child that is not an AnimationTimeline gives a wrapper
            // around null.
            get { return (new RawAnimation(fwStoryboard.Children[index] as AnimationTimeline)); }
        }

        public T Children<T>(int parIndex)
            where T : Timeline
        {
            // A direct cast, so asking for the wrong type throws InvalidCastException rather than
            // returning null.
            return ((T)fwStoryboard.Children[parIndex]);
        }

        public int ndCount
        {
            get { return (fwStoryboard.Children.Count); }
        }
        public string atName
        {
            get { return (fwStoryboard.Name); }
        }
        //==== Method
        public bool Add(AnimationTimeline parAnimation)
        {
            fwStoryboard.Children.Add(parAnimation);
            return (true);
        }
        public bool Delete(AnimationTimeline parAnimation)
        {
            fwStoryboard.Children.Remove(parAnimation);
            return (true);
        }
        public bool Delete(int parIndex)
        {
            fwStoryboard.Children.RemoveAt(parIndex);
            return (true);
        }
        public bool Stop()
        {
            fwStoryboard.Stop();
            return (true);
        }
        public bool Begin()
        {
            bool blResult = false;
            try
            {
                // Any exception from starting, such as a target that cannot be resolved, is
                // reported and turns into false.
                fwStoryboard.Begin();
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "Begin");
            }
            return (blResult);
        }
        internal bool SetTarget(string parName)
        {
            foreach (Timeline itemRead in fwStoryboard.Children)
            {
                // Every child gets the same target name, replacing whatever target name each one
                // had.
                Storyboard.SetTargetName(itemRead, parName);
            }
            return (true);
        }

        #region ==== Event Handlers ====
        private void Storyboard_Completed(object sender, EventArgs parArgs)
        {
            // Copied to a local first so a handler removed between the check and the call cannot
            // cause a call on null.
            var scEvent = Completed;
            scEvent?.Invoke(sender, parArgs);
        }
        #endregion

        //==== Event
        public EventHandler Completed;

        //==== Constructor
        public RawStoryboard(string parName)
            : this(new Storyboard())
        {
            fwStoryboard.Name = parName;
        }
        internal RawStoryboard(Storyboard parStoryboard)
        {
            fwStoryboard = parStoryboard;
            fwStoryboard.Completed -= new EventHandler(Storyboard_Completed);
            // The storyboard's Completed is relayed to this wrapper's public Completed field.
            fwStoryboard.Completed += new EventHandler(Storyboard_Completed);
        }
        //==== Destructor
        public virtual void Close()
        {
            // Afterwards every member dereferences null, so the wrapper must not be used again.
            fwStoryboard = null;
        }
    }
}
