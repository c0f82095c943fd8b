/*
 * Wraps a WPF Point as a 2D point with settable coordinates that can be turned into an array,
 * copied into another array, or subtracted from another point. A second class keeps a colour
 * parsed from its name and shows the name with the parsed colour's code.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_2D
{
    public class RawPoint
    {
        const string Name = "RawPoint";

        internal Point fwPoint;

        public double X
        {
            get { return this.fwPoint.X; }
            set { this.fwPoint.X = value; }
        }

        public double Y
        {
            get { return this.fwPoint.Y; }
            set { this.fwPoint.Y = value; }
        }

        /// <summary>
        /// Filled only by the instance Subtract, from the difference vector; points built by the
        /// constructors keep 0.
        /// </summary>
        public double LengthSquared { get; set; }

        public double[] AsArray()
        {
            return new double [2] { fwPoint.X, fwPoint.Y };
        }

        public bool CopyTo(Array parArray)
        {
            return CopyTo(parArray, 0);
        }

        /// <summary>
        /// Writes X and then Y starting at parIndex, so the target needs two free slots there.
        /// Errors from Array.CopyTo propagate to the caller, and true is returned whenever the copy
        /// completes.
        /// </summary>
        public bool CopyTo(Array parArray, int parIndex)
        {
            AsArray().CopyTo(parArray, parIndex);

            return true;
        }

        /// <summary>
        /// Returns this point minus parPoint2 as a new point; for example, (5,7) minus (2,3) gives
        /// (3,4) with LengthSquared 25. With parRefresh set, this point then moves to parPoint2, so
        /// repeated calls give successive deltas. On error it reports the exception and returns
        /// null.
        /// </summary>
        public RawPoint Subtract(RawPoint parPoint2, bool parRefresh)
        {
            Vector vcVector;
            RawPoint Result;

            try
            {
                vcVector = System.Windows.Point.Subtract(this.fwPoint, parPoint2.fwPoint);

                Result = new RawPoint(vcVector.X, vcVector.Y) {LengthSquared = vcVector.LengthSquared};

                if(parRefresh)  { this.fwPoint = parPoint2.fwPoint; }

            }
            catch (Exception e) 
            { 
                Result = null;
                GearPlatform.ShowException(e, Name, "Subtract");
            }

            return Result;
        }

        public RawPoint (double parX, double parY)   
        {
            this.fwPoint = new Point(parX, parY);
        }

        public RawPoint ()  { fwPoint = new Point(); }

        internal RawPoint (Point parPoint) 
        {
            this.fwPoint = parPoint;
        }

        private RawPoint(Vector parVector) : this (parVector.X, parVector.Y) { }

        /// <summary>
        /// Unlike the instance form, this changes neither point and leaves LengthSquared at 0.
        /// </summary>
        public static RawPoint Subtract(RawPoint parPoint1, RawPoint parPoint2)
        {
            return new RawPoint (System.Windows.Point.Subtract(parPoint1.fwPoint, parPoint2.fwPoint));
        }
    }

    public class WpfRawColor
    {
        const string Name = "WpfRawColor";

        private Color fwColor;

        public string atName { get; private set;}

        public string atCode { get { return fwColor.ToString(); } }    
        public string atDisplay  { get { return string.Format("{0} - ({1})", atName, atCode); } }
        
        public WpfRawColor(string parName)
        {
            atName = parName;
            fwColor = GearWpfColor.Parse(parName);
        }
    }
}
