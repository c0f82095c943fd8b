/*
 * Wraps a WPF Size so that width and height can be read and written as plain properties. The
 * setters write straight into the Size it holds.
 */
using System.Windows;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_2D
{
    public class RawSize
    {
        const string Name = "RawSize";

        internal Size fwSize;

        public double atHeight
        {
            get { return this.fwSize.Height; }
            set { this.fwSize.Height = value; }
        }

        public double atWidth
        {
            get { return this.fwSize.Width; }
            set { this.fwSize.Width = value; }
        }
    
        /// <summary>
        /// The Size constructor throws if the width or height is negative.
        /// </summary>
        public RawSize(double parWidth, double parHeight) : this(new Size(parWidth, parHeight)) { }

        public RawSize(Size parSize)
        {
            this.fwSize = parSize;
        }

        public RawSize () { this.fwSize = new Size(); }
    }
}
