/*
 * Gives nullable From/To access to a wrapped Int32Animation, which can be created fresh under a
 * name or passed in ready-made.
 */
using System;
using System.Windows.Media.Animation;

namespace SOLLALIX.Platform_2D
{
    public class RawAnimeInt : RawAnimation
    {
        private const string Name = "RawAnimeInt";

        protected internal Int32Animation fwAnimeInt
        {
            // Null for a timeline that is not an Int32Animation, so atFrom and atTo then throw.
            get { return (fwAnimation as Int32Animation); }
        }
        //==== Property
        public Int32? atFrom
        {
            get { return (fwAnimeInt.From); }
            set { fwAnimeInt.From = value; }
        }
        public Int32? atTo
        {
            get { return (fwAnimeInt.To); }
            set { fwAnimeInt.To = value; }
        }
        //==== Constructor
        public RawAnimeInt(string parName) : base(new Int32Animation()) { fwAnimeInt.Name = parName; }
        public RawAnimeInt(Int32Animation parAnimation) : base(parAnimation) { }
        /// <summary>
        /// Takes any timeline type; see fwAnimeInt for what happens when it is not an
        /// Int32Animation.
        /// </summary>
        internal RawAnimeInt(AnimationTimeline parAnimation) : base(parAnimation) { }
    }
}
