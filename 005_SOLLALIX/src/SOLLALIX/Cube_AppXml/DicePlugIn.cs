/*
 * Wraps a plug-in entry from the application XML. LoadPlugIn creates the plug-in object by
 * reflection from its file and main-class attributes and initialises it with the scene and shared
 * data. EvalCommand then hands commands to that object.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Cube_AppXml
{
    public class DicePlugIn : NodePlugIn
    {
        const string Name = "DicePlugIn";
        z_SOLLALIX.Deprecated.IHyperPlugin ndHyperPlugin;

        internal bool LoadPlugIn(LandScene parScene, RackData parRcData)
        {
            bool retValue = false;
            try
            {
                // If Init returned false, Loaded stays false, so a later call creates a new
                // instance and tries again.
                if (Loaded) return true;
                ndHyperPlugin = GearReflection.CreateInstance<z_SOLLALIX.Deprecated.IHyperPlugin>(atFileName, atMainClass);
                retValue = Loaded = ndHyperPlugin.Init(parScene, parRcData);
            }
            catch (Exception err) { AxisMundi.ShowException(err, Name, "LoadPlugIn"); }
            return retValue;
        }

        /// <summary>
        /// ndHyperPlugin is set only in LoadPlugIn, so this needs LoadPlugIn to have run first.
        /// </summary>
        public bool EvalCommand(DiceCommand parCommand) { return ndHyperPlugin.PlugInCommand(parCommand); }

        public DicePlugIn(RawXml parRawXml) : base(parRawXml) { }
    }
}
