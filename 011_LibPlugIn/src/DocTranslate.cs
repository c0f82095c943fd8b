/*
 * Translation document laid out like the check report. AddHyperApp opens a HyperApplication
 * section and resets the counter. Add then creates a NodeTranslate in the SectorTranslate group
 * for its Type, numbering entries from 1 within the application and setting only Id and TargetId.
 * The caller fills in the remaining target values on the returned node. Add returns null when it
 * fails, including when no section has been opened.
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
    internal class DocTranslate : RawXml
    {
        private LandScreen ndScreen { get; set; }
        internal RawXml ndHyperApp { get; private set; }

        private const string Name = "DocTranslate";
        private const string c_sector = "SectorTranslate";
        private const string c_doc = "DocTranslate";
        private int atCounter;

        internal NodeTranslate Add(string parType, string parId)
        {
            NodeTranslate ret;

            try
            {
                RawXml scType;

                scType = ndHyperApp.FindByKey("Type", parType);
                if (scType == null)
                {
                    scType = ndHyperApp.NodeAdd(c_sector);
                    scType.SetValue("Type", parType);
                }

                // Created as a NodeTranslate so the caller's property writes go straight into this
                // node's values.
                ret = scType.NodeCreate<NodeTranslate>(NodeTranslate.c_node);
                ret.atId = ++atCounter;
                ret.atTargetId = parId;
                scType.NodeAdd(ret);
            }
            catch (Exception ex)
            {
                ret = null;
                ndScreen?.ShowException(ex, "DocTranslate", "Add");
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
                ndScreen?.ShowException(ex, "DocTranslate", "AddHyperApp");
            }

            return ret;
        }

        public DocTranslate() : base(c_doc, sollalix_NodeType.XmlNodeName)
        {
        }
    }
}
