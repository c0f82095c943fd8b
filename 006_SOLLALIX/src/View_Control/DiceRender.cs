/*
 * A PlatformRender built from a SectorInterface; its only addition, TabNormal, passes a flat to
 * the inherited scTabStyle's Normal method.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Exception;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Render;

namespace SOLLALIX.View_Control
{
    public class DiceRender : PlatformRender
    {
        private const string Name = "DiceRender";

        public void TabNormal(sollalix_Flat parFlat)
        {
            scTabStyle.Normal(parFlat);
        }

        public DiceRender(SectorInterface parInterface) : base(parInterface)
        {
            
        }
    }
}
