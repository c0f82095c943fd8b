/*
 * Wraps the four sides of a WPF margin in a plain object with settable properties. It converts
 * back to a Thickness, or to an array in the order left, top, right, bottom.
 */
using System.Windows;

namespace SOLLALIX.Platform_2D
{
    public class RawMargin
    {
        const string Name = "RawMargin";

        public double atLeft { get; set; }      
        public double atTop { get; set; }       
        public double atRight { get; set; }     
        public double atBottom { get; set; }        

        /// <summary>
        /// Thickness is a struct, so each call returns a fresh copy and changing that copy never
        /// alters this object.
        /// </summary>
        internal Thickness GetThickness()
        {
            return new Thickness(atLeft, atTop, atRight, atBottom);
        }

        public double[] GetMargin()
        {
            return new double[] { atLeft, atTop, atRight, atBottom };
        }

        public RawMargin(Thickness parMargin) : this(parMargin.Left, parMargin.Top, parMargin.Right, parMargin.Bottom) { }

        public RawMargin(double parLeft, double parTop, double parRight, double parBottom)
        {
            atLeft = parLeft;
            atTop = parTop;
            atRight = parRight;
            atBottom = parBottom;
        }

        public RawMargin () { }
    }
}
