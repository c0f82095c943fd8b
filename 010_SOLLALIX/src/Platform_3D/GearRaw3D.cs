/*
 * Builds a pie-slice mesh through GearWpf3DModel and wraps it in a Raw3DGeometry; any failure is
 * reported and the method returns null.
 */
using System;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_3D
{
    public static class GearRaw3D
    {
        private const string Name = "GearRaw3D";
        public static Raw3DGeometry CreatePieSlice(double parMeshY, double parExtrude, double parPercent, double parStartAngle, string parColor)
        {
            Raw3DGeometry raw3DGeometry;
            try
            {
                raw3DGeometry = new Raw3DGeometry(GearWpf3DModel.CreatePieSlice(parMeshY, parExtrude, parPercent, parStartAngle, parColor));
            }
			catch (Exception x)
            {
                raw3DGeometry = null;
                GearPlatform.ShowException(x, Name, "CreatePieSlice");
            }
            return raw3DGeometry;
        }
    }
}
