/*
 * Wraps one WPF ray hit on a mesh. It exposes the model and mesh that were hit, plus the
 * triangle's three vertex indices with the barycentric weights that place the hit point between
 * them. After Close, every member throws because the result is gone.
 */
using System;
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
	public class RawRayHitTest
	{
		const string Name = "RawRayHitTest";

		RayMeshGeometry3DHitTestResult fwHitTest;

		/// <summary>
		/// Null when the model hit is not a GeometryModel3D.
		/// </summary>
		public GeometryModel3D fwGeometry
		{ get { return fwHitTest.ModelHit as GeometryModel3D; } }

		internal MeshGeometry3D MeshHit
		{ get { return fwHitTest.MeshHit; } }

		/// <summary>
		/// A new wrapper is built on each read.
		/// </summary>
		public Raw3DGeometry ndGeometry
		{ get { return new Raw3DGeometry(fwGeometry); } }

		public double VertexWeight1
		{ get { return fwHitTest.VertexWeight1; } }

		public double VertexWeight2
		{ get { return fwHitTest.VertexWeight2; } }

		public double VertexWeight3
		{ get { return fwHitTest.VertexWeight3; } }

		public Int32 VertexIndex1
		{ get { return fwHitTest.VertexIndex1; } }

		public Int32 VertexIndex2
		{ get { return fwHitTest.VertexIndex2; } }

		public Int32 VertexIndex3
		{ get { return fwHitTest.VertexIndex3; } }

		public RawRayHitTest(RayMeshGeometry3DHitTestResult parHitTest)
		{ fwHitTest = parHitTest; }

		public virtual void Close()
		{
			fwHitTest = null;
		}
	}
}
