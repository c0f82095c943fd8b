/*
 * Plugin contract: start with a scene and data rack, then handle commands; both calls return
 * success.
 */
using SOLLALIX.Axis_Core;
using SOLLALIX.Model_Command;
namespace z_SOLLALIX.Deprecated {
    public interface IHyperPlugin {
        bool Init(LandScene parScene, RackData parRcData);
        bool PlugInCommand(DiceCommand parCommand);
    }
}
