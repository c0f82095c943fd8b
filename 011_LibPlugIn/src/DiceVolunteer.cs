/*
 * Plugin with a single action: "Init" loads a DocVolunteer from the command and keeps it in
 * ndVolunteer. Any other action throws and is shown on the scene's screen. ndScreen reads through
 * the scene stored by Init, so Init must run before any error can be shown.
 */
using System;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_Const;
using z_SOLLALIX.Deprecated;

namespace LibPlugIn
{
    public class DiceVolunteer : IHyperPlugin
    {
        private LandScreen ndScreen { get { return ndLandScene.ndScreen; } }

        private LandScene ndLandScene;
        private RackData rcData;

        private const string Name = "DiceVolunteer";

        private DocVolunteer ndVolunteer;

        public bool Init(LandScene parScene, RackData parRcData)
        {
            bool ret = false;

            try
            {
                ndLandScene = parScene;
                rcData = parRcData;
                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "Init");
            }

            return ret;
        }

        public bool PlugInCommand(DiceCommand parCommand)
        {
            bool ret = false;

            try
            {
                if (parCommand.atAction == "Init")
                {
                    // Each Init command replaces the volunteer document loaded before it.
                    ndVolunteer = DocVolunteer.Load(parCommand);
                }
                else
                {
                    throw new Exception("Button Not Implement: " + parCommand.atAction);
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "PlugInCommand");
            }

            return ret;
        }
    }
}
