/*
 * Wraps a Model3DGroup and takes the first child of fw3DGroup as the face geometry; the
 * constructor throws if the group has no children.
 */
using SOLLALIX.Platform_Core;
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
	public class ShapeFace : Sector3DElement
	{
		const string Name = "ShapeFace";

		public Raw3DGeometry ndGeometry { get; private set; }

		public bool CreateImageSequence()
		{ return ndGeometry.CreateImageSequence(); }

		public ShapeFace(Model3DGroup parModel3D)
						: base(parModel3D)
		{ ndGeometry = Parse(fw3DGroup.Children[0] as GeometryModel3D); }

		public override void Close()
		{
			ndGeometry = null;
			base.Close();
		}
	}
}
