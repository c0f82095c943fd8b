/*
 * Mutable class wrapping a WPF Point3D. Because fwPoint3D is a field, the X, Y and Z setters
 * change the stored point in place, and every holder of the same RawPoint3D sees the change.
 * AsVector3D and AsArray return copies.
 */
using System;
using SOLLALIX.Platform_Core;
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
	public class RawPoint3D
	{
		const string Name = "RawPoint3D";

		internal Point3D fwPoint3D;

		public Vector3D AsVector3D()
		{ return new Vector3D(fwPoint3D.X, fwPoint3D.Y, fwPoint3D.Z); }

		public double X
		{
			get { return fwPoint3D.X; }
			set { fwPoint3D.X = value; }
		}

		public double Y
		{
			get { return fwPoint3D.Y; }
			set { fwPoint3D.Y = value; }
		}

		public double Z
		{
			get { return fwPoint3D.Z; }
			set { fwPoint3D.Z = value; }
		}

		public double[] AsArray()
		{ return new double[] { fwPoint3D.X, fwPoint3D.Y, fwPoint3D.Z }; }

		public bool CopyTo(Array parArray)
		{ return CopyTo(parArray, 0); }

		/// <summary>
		/// Writes X, Y and Z into parArray starting at parIndex. Array.CopyTo throws if fewer than
		/// three slots remain; otherwise the method returns true.
		/// </summary>
		public bool CopyTo(Array parArray, Int32 parIndex)
		{
			AsArray().CopyTo(parArray, parIndex);
			return true;
		}

		public RawPoint3D(double x, double y, double z)
		{ fwPoint3D = new Point3D(x, y, z); }

		public RawPoint3D(Vector3D parPoint3D) : this(parPoint3D.X, parPoint3D.Y, parPoint3D.Z) { }

		public RawPoint3D(Point3D parPoint3D)
		{ fwPoint3D = parPoint3D; }

		public RawPoint3D()
		{ fwPoint3D = new Point3D(); }
	}
}
