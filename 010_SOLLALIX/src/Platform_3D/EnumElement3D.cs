/*
 * Internal enumeration naming the two kinds of 3D model element.
 */
namespace SOLLALIX.Platform_3D
{
	internal enum EnumElement3D
	{
		None = 0,
		Model3DGroup = 1,
		GeometryModel3D = 2
	}
}
