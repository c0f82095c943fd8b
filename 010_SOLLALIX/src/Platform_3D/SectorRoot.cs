/*
 * Root model group of the viewport. Child 0 must be the light group and child 1 the bindery group;
 * each is wrapped in its own sector. Close releases both sectors before the root itself.
 */
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
    public class SectorRoot : Sector3DElement
    {
        private const string Name = "SectorRoot";
        /// <summary>
        /// контейнер освещения
        /// </summary>
        internal SectorLight scLight
        { get; private set; }
        /// <summary>
        /// контейнер моделей для переплета
        /// </summary>
        internal SectorBindery scBindery
        { get; private set; }

        internal SectorRoot(Model3DGroup parModel3D) : base(parModel3D)
        {

            scLight = new SectorLight(this[0] as Model3DGroup);
            scBindery = new SectorBindery(this[1] as Model3DGroup);
        }

        public override void Close()
        {
            scLight?.Close();
            scLight = null;

            scBindery?.Close();
            scBindery = null;

            fwModel3D = null;

            base.Close();
        }
    }
}
