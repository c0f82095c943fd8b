/*
 * Report document for deployment checks. AddHyperApp appends a HyperApplication section that
 * becomes current, and Add files each finding under that section in a SectorAppCheck group keyed
 * by Type, creating the group on first use. Each finding gets an Id, a Target and a Message, with
 * Ids counting from 1 within each application. Add needs AddHyperApp first; before it ndHyperApp
 * is null, the lookup throws and Add returns false.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Xml;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_Const;

namespace LibPlugIn
{
    internal class DocAppCheck : RawXml
    {
        /// <summary>
        /// Can only be set from outside; errors are shown only when a screen has been given.
        /// </summary>
        internal LandScreen ndScreen { private get; set; }
        internal RawXml ndHyperApp { get; private set; }

        private const string Name = "DocAppCheck";
        private const string c_sector = "SectorAppCheck";
        private const string c_doc = "DocAppCheck";
        /// <summary>
        /// Counter within the current application, e.g. Missing, Xaml, Missing give Ids 1, 2, 3
        /// spread over two Type groups.
        /// </summary>
        private int atCounter;

        internal bool Add(string parType, string parTarget, string parMessage)
        {
            bool ret = false;

            try
            {
                RawXml scType;
                RawXml sn;

                scType = ndHyperApp.FindByKey("Type", parType);
                if (scType == null)
                {
                    scType = ndHyperApp.NodeAdd(c_sector);
                    scType.SetValue("Type", parType);
                }

                sn = scType.NodeCreate("NodeAppCheck");
                sn.SetValue("Id", ++atCounter);
                sn.SetValue("Target", parTarget);
                sn.SetValue("Message", parMessage);
                scType.NodeAdd(sn);

                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen?.ShowException(ex, "DocAppCheck", "Add");
            }

            return ret;
        }

        internal bool AddHyperApp(string parName)
        {
            bool ret = false;

            try
            {
                ndHyperApp = NodeAdd("HyperApplication");
                ndHyperApp.SetValue("Name", parName);
                atCounter = 0;
                ret = true;
            }
            catch (Exception ex)
            {
                ndScreen?.ShowException(ex, "DocAppCheck", "AddHyperApp");
            }

            return ret;
        }

        public DocAppCheck() : base(c_doc, sollalix_NodeType.XmlNodeName)
        {
        }
    }
}
