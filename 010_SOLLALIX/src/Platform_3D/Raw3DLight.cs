/*
 * Wraps a WPF Light so it shares the Raw3DElement transform handling.
 */
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
    public class Raw3DLight : Raw3DElement
    {
        private const string Name = "Raw3DLight";

        #region properties
        private Light fwLight
        {
            get { return fwModel3D as Light; }
        }
        #endregion
        public Raw3DLight(Light parModel3D) : base(parModel3D) { }
    }
}
