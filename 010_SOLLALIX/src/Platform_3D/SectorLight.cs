/*
 * Wraps the model group that holds the lights; all its behavior comes from Sector3DElement.
 */
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
    public class SectorLight : Sector3DElement
    {
        private const string Name = "SectorLight";
        internal SectorLight(Model3DGroup parModel3D) : base(parModel3D) { }
    }
}
