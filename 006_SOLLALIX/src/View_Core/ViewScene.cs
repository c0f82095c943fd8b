/*
 * An XML node named "LandScene" that holds a DiceScreen set only from inside the class or a
 * derived one through SetScreen. Close drops the screen reference before the base close.
 */
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Exception;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.View_Action;

namespace SOLLALIX.View_Core
{
    public class ViewScene : RawXml
    {
        const string Name = "ViewScene";
        const string c_node = "LandScene";

        public DiceScreen ndScreen { get; private set; }
        protected bool SetScreen(DiceScreen parScreen) { ndScreen = parScreen; return true; }

        public ViewScene() : base(c_node, sollalix_NodeType.XmlNodeName) { }
        public override void Close()
        {
            ndScreen = null;
            base.Close();
        }
    }
}
