/*
 * Relational table built on LandDataTable. It reaches its scene, screen, view port and face rack
 * through the application, creates its edit, grid and prompt forms on access, and fills its rows
 * from XML nodes.
 */
using System;
using System.Threading.Tasks;

using SOLLALIX.Axis_Core;

using SOLLALIX.Axis_Data;

using SOLLALIX.Cube_AppXml;
using SOLLALIX.Cube_3D;

using SOLLALIX.Platform_3D;

using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Axis_Flatland;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.View_Task;

using HyperRelational;

namespace SOLLALIX.Axis_Data.Relational
{
    public class RelationalTable : LandDataTable
    {
        const string Name = "RelationalTable";

        #region Property
        public LandScene ndScene { get { return ndHyperApp.ndLandScene; } }
        protected LandScreen ndScreen { get { return ndScene.ndScreen; } }
        protected AxisViewPort axViewPort { get { return ndScene.axViewPort; } }
        protected RackFace rcFace { get { return ndScene.rcFace; } }
        public HyperRelationalScene ndRelationalScene
        {
            get { return ndScene.ndInteract as HyperRelationalScene; }
        }
        protected HyperApplication ndUserHyperApp { get { return ndRelationalScene.ndUserHyperApp; } }

        /// <summary>
        /// Each access goes through CreateOrGetEdit. Subclasses override these properties to supply
        /// their own form types.
        /// </summary>
        public virtual RelationalEdit ndDiceEdit { get { return CreateOrGetEdit<RelationalEdit>(); } }
        public virtual RelationalDiceGrid ndDiceGrid { get { return CreateOrGetDataGrid<RelationalDiceGrid>(); } }
        public virtual DicePrompt ndDicePrompt { get { return CreateOrGetPrompt(); } }
        #endregion
        /// <summary>
        /// Refreshes by filling the data sheet, which is created if needed.
        /// </summary>
        public virtual async Task<bool> RefreshAsync()
        {
            return await CreateOrGetDataSheet().FillDataAsync();
        }

        #region Texture
        public bool CreateTexture(bool parLoad)
        {
            return CreateTexture(axViewPort, rcFace, parLoad);
        }
        public virtual bool RefreshTexture()
        {
            return RefreshTexture( axViewPort, rcFace, 1);
        }
        #endregion

        /// <summary>
        /// Adds one row per XML node, copying the node's key values into it and saving it. With
        /// parRefresh, all existing rows are deleted first, so the table then mirrors parRawXml; an
        /// empty array then gives an empty table and true. An exception is shown on screen and
        /// returns false, and any rows saved before it are kept.
        /// </summary>
        public bool LoadSectorData(RawXml[] parRawXml, bool parRefresh)
        {
            bool retValue = false;
            try
            {
                if (parRefresh)
                    scRow.DeleteAll();
                foreach (RawXml rawXml in parRawXml)
                {
                    RawRow row = scRow.Create();
                    row.Update(rawXml.ndXmlKeyValue);
                    row.SaveRow();
                }
                retValue = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "LoadSectorData");
            }
            return retValue;
        }

        #region Override

        /// <summary>
        /// Detail tables created while linking master and detail tables are relational too.
        /// </summary>
        public override LandDataTable CreateDetailTable(NodeTable parTable, HyperApplication parHyperApp)
        {
            return new RelationalTable(parTable, parHyperApp);
        }

        #endregion
        /// <summary>
        /// Copies the underlying table and wraps the copy in a RelationalTable of the same
        /// application.
        /// </summary>
        public RelationalTable Duplicate()
        {
            return new RelationalTable(base.Duplicate(), base.ndHyperApp);
        }
        public RelationalTable(NodeTable parTable)
          : base(parTable)
        {
        }
        public RelationalTable(RawTable parTable, SectorField parScField)
          : base(parTable, parScField)
        {
        }
        public RelationalTable(RawTable parTable, HyperApplication parHyperApp)
          : base(parTable, parHyperApp)
        {
        }

        public RelationalTable(RawTable parRawTable, NodeTable parNodeTable)
           : base(parRawTable, parNodeTable)
        {
        }

        protected RelationalTable(NodeTable parTable, HyperApplication parHyperApp)
          : base(parTable, parHyperApp)
        {
        }
    }
}
