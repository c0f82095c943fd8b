/*
 * Adds typed From/To access on top of RawAnimation by viewing the wrapped timeline as a
 * DoubleAnimation. Both values are nullable, and null leaves WPF to start from or end at the
 * property's own value.
 */
using System;
using System.Windows.Media.Animation;

namespace SOLLALIX.Platform_2D
{
    public class RawAnimeDouble : RawAnimation
    {
        private const string Name = "RawAnimeDouble";

        private DoubleAnimation fwAnimeDbl
        {
            // The `as` cast yields null for any other timeline type, which makes atFrom and atTo
            // throw NullReferenceException.
            get { return (fwAnimation as DoubleAnimation); }
        }
        //==== Property
        public double? atFrom
        {
            get { return (fwAnimeDbl.From); }
            set { fwAnimeDbl.From = value; }
        }
        public double? atTo
        {
            get { return (fwAnimeDbl.To); }
            set { fwAnimeDbl.To = value; }
        }
        //==== Method
        public bool FromTo(double? parFrom, double? parTo)
        {
            bool blResult = false;
            try
            {
                // FromTo catches that case and returns false; From is written first, and a failure
                // there happens before To is touched.
                atFrom = parFrom;
                atTo = parTo;
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "FromTo");
            }
            return (blResult);
        }
        //==== Constructor
        public RawAnimeDouble(DoubleAnimation parAnimation) : base(parAnimation) { }
        /// <summary>
        /// Accepts any timeline so RawAnimeTransform.Parse can wrap storyboard children without a
        /// cast.
        /// </summary>
        internal RawAnimeDouble(AnimationTimeline parAnimation) : base(parAnimation) { }
    }
}
