/*
 * Tracks the analysis tables of one scene; they live in the project's rcData and are reached by
 * position or by key. New tables are registered through ndDiceProject under sequential keys:
 * CubeRoot_n for the cube the analysis starts from, whose key atTabCube remembers; Sheet_n for
 * plain sheets; and the table's own name plus _n for derived tables. For a plain-sheet analysis,
 * CreateNodeSheet keeps the NodeSheet that builds the cube root.
 */
namespace HyperAnalyzer
{
    using System;
    using SOLLALIX.Axis_Core;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Cube_AppXml;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Model_Const;
    using SOLLALIX.Model_Xml;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_3D;

    internal class SectorAnalyzer
    {
        private const string Name = "SectorAnalyzer";

        #region Markers
        internal HyperAnalyzerScene ndScene { get; private set; }

        internal LandScreen ndScreen
        {
            get { return ndScene.ndScreen; }
        }

        internal HyperApplication ndHyperApp
        {
            get { return ndScene.ndHyperApp; }
        }

        private AxisDesktop axDesktop
        {
            get { return ndScene.axDesktop; }
        }

        private AxisProject axProject
        {
            get { return ndScene.axProject; }
        }

        private RackData rcData
        {
            get { return axProject.rcData; }
        }

        private DiceWorkScene ndDiceProject
        {
            get {return ndScene.ndDiceProject;}
        }

        /// <summary>
        /// Both indexers read rcData as AnalyzerTable, one by position and one by key.
        /// </summary>
        internal AnalyzerTable this[int index]
        {
            get { return rcData.ValueAs<AnalyzerTable>(index); }
        }

        internal AnalyzerTable this[String key]
        {
            get { return rcData.ValueAs<AnalyzerTable>(key); }
        }

        #endregion

        #region Gets_Sets

        internal string atTabCube { get; private set; }

        internal NodeSheet ndSheet { get; private set; }

        internal AnalyzerTable ndPlainTable { get { return ndSheet.ndSheetTable; } }

        #endregion Gets_Sets

        #region Completion

        internal AnalyzerTable GetCubeRoot()
        {
            return this[atTabCube];
        }


        #endregion Completion

        #region Initialization

        /// <summary>
        /// Marks the table as a Cube and renames it to a free key built from its own name, so Sales
        /// becomes Sales_ followed by the next free number. It sets itself as the table's analyzer
        /// only if the table has none yet. The same table is returned even when adding fails.
        /// </summary>
        internal AnalyzerTable Add(AnalyzerTable parTable)
        {
            try
            {
                parTable.atTableType = EnumDataType.Cube;
                parTable.atName = rcData.SequentialKey(parTable.atName + "_{0}");
                if (parTable.scAnalyzer == null)
                    parTable.scAnalyzer = this;
                ndDiceProject.Add(parTable);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "Add");
            }

            return parTable;
        }

        /// <summary>
        /// Each call makes a new CubeRoot key and points atTabCube at it, so GetCubeRoot returns
        /// the latest root. A raw table is wrapped in an AnalyzerTable before it is named.
        /// </summary>
        internal bool CubeRootAdd(RawTable parRawTable, bool parFormat)
        {
            bool bResult = false;
            try
            {
                if (parFormat)
                foreach (NodeField ndField in parRawTable.scField.ArrayNumeric())
                    ndField.atFormat = "N";

                if (!(parRawTable is AnalyzerTable))
                    parRawTable = new AnalyzerTable(this, parRawTable);
                atTabCube = rcData.SequentialKey("CubeRoot_{0}");
                parRawTable.atName = atTabCube;

                ndDiceProject.Add(parRawTable);


                bResult = true;
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "CubeRootAdd");
            }

            return bResult;
        }

        /// <summary>
        /// Returns the new Sheet_ key, which is the id a NodeSheet uses to find this table, or an
        /// empty string after showing an error.
        /// </summary>
        internal String PlainSheetAdd(RawTable parRawTable)
        {
            String strResult;

            try
            {
                AnalyzerTable tbPlain = new AnalyzerTable(this, parRawTable, parRawTable.scField);
                tbPlain.atTableType = EnumDataType.Plain;
                tbPlain.atName = rcData.SequentialKey("Sheet_{0}");

                ndDiceProject.Add(tbPlain);
                strResult = tbPlain.atName;
            }
            catch (Exception e)
            {
                strResult = "";
                ndScreen.ShowException(e, Name, "PlainSheetAdd");
            }

            return strResult;
        }

        /// <summary>
        /// The order matters. LoadSectorCube may add the count column and move atAggIndex, and
        /// ShapeFields retypes the fields the cube groups and sums by. Only then is the cube built
        /// and added as the root.
        /// </summary>
        internal bool CreateNodeSheet(String parSheetId)
        {
            bool bResult = false;
            try
            {
                ndSheet = new NodeSheet(ndScene, parSheetId);
                if (!ndSheet.LoadSectorCube())
                    return bResult;
                if (!ndSheet.ShapeFields())
                    return bResult;

                AnalyzerTable tbPivot = ndSheet.CreateCube();

                bResult = CubeRootAdd(tbPivot, false);
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "CreateNodeSheet");
            }

            return bResult;
        }

        #endregion

        /// <summary>
        /// The desktop's current table, typed as an AnalyzerTable.
        /// </summary>
        internal AnalyzerTable CurrentTable()
        {
            return axDesktop.CurrentTable<AnalyzerTable>();
        }

        #region Basic_BaseMethods

        internal SectorAnalyzer(HyperAnalyzerScene parHyperScene)
            : base()
        {
            ndScene = parHyperScene;
        }

        /// <summary>
        /// Close method for making a class clean before "GC".
        /// </summary>
        internal virtual void Close()
        {
                ndSheet?.Close();
                ndSheet = null;
                ndScene = null;
        }

        #endregion
    }
}
