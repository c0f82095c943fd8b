/*
 * Imports xlsx sheets as raw tables and routes them into the analyzer scene. ImportSheetAsync
 * imports a list of files one after another through ImportSheet. DrillDownSheet then hands a table
 * either to the new-analysis dialog as a plain sheet or to a fresh SectorAnalyzer as a cube root.
 */
namespace HyperAnalyzer
{
    using System;
    using System.Threading.Tasks;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Collection;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Model_Xml;

    internal class SceneImport : BaseImport
    {
        private const string Name = "SceneImport";

        #region Marks

        private AnalyzerDlgNew ndDlgNew
        {
            get { return base.ndDlgNew as AnalyzerDlgNew; }
        }

        private HyperAnalyzerScene ndScene
        {
            get { return base.axInteract as HyperAnalyzerScene; }
        }

        /// <summary>
        /// The setter replaces the scene's analyzer, as DrillDownSheet does for cubes.
        /// </summary>
        private SectorAnalyzer scAnalyzer
        {
            get { return ndScene.scAnalyzer;}
            set { ndScene.scAnalyzer = value; }
        }

        #endregion

        /// <summary>
        /// A plain table goes to the dialog's sheet loader. A cube replaces the scene's analyzer
        /// with a new one, becomes its root with numeric fields formatted N, and re-initializes the
        /// viewport. Any other data type returns false.
        /// </summary>
        internal bool DrillDownSheet(EnumDataType parDataType, RawTable parRawTable)
        {
            bool bResult = false;
            try
            {
                switch (parDataType)
                {
                    case EnumDataType.Plain:
                        bResult = ndDlgNew.PlainSheetLoad(parRawTable);
                            break;
                    case EnumDataType.Cube:
                    scAnalyzer = new SectorAnalyzer(ndScene);
                        scAnalyzer.CubeRootAdd(parRawTable, true);
                        bResult = axScenery.InitViewPort(false);
                        break;
                    }
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "DrillDownSheet");
            }

            return bResult;
        }

        #region Gets_Sets

        /// <summary>
        /// Files are imported in order and their tables are returned in the same order. The
        /// progress message names each file, always with a counter of -1. Any exception shows the
        /// error and returns null.
        /// </summary>
        internal async Task<RawTable[]> ImportSheetAsync(AsyncCommand parCommand, NodeSourceData[] arNode)
        {
            int Counter = -1;
            RawIndex objIndex;
            RawProgressAsync objProgressAsync;
            string szFileName;


            try
            {
                objProgressAsync = parCommand.ndProgressAsync;

                objIndex = new RawIndex();
                foreach (NodeSourceData ndNode in arNode)
                {
                    szFileName = ndNode.FullFileName();
                    objProgressAsync.ActMessage("Importing: " + szFileName, Counter);
                    // ImportSheet has already shown why a file failed; the import stops there.
                    RawTable rtSheet = await GearAsync.WaitT<RawTable>(ImportSheet(szFileName, null));
                    if (rtSheet == null)
                        return null;
                    objIndex.Add(rtSheet);
                }


                return await GearAsync.WaitT<RawTable[]>(objIndex.ArrayOf<RawTable>());
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "ImportSheetAsync");
            }

            return null;
        }

        /// <summary>
        /// Only a .xlsx extension, in any letter case, is parsed; any other type raises the
        /// file-type error, which is shown, and null is returned. A rooted path is parsed from
        /// disk; otherwise the workbook comes from the command's ZipFileXlsx parameter. In both
        /// cases the interface's atMaxStrLen is passed to the parser.
        /// </summary>
        public RawTable ImportSheet(string parFileName, DiceCommand parCommand)
        {
            int nMaxStrLen;
            RawTable rtwResult = null;

            try
            {
                string szExtension =  GearPath.FileExtension(parFileName).ToLower();
                nMaxStrLen = ndRender.scInterface.atMaxStrLen;
                if (szExtension == ".xlsx")
                {
                    if (GearPath.IsRooted(parFileName))
                        rtwResult = axModel.ParseSheet<RawTable>(parFileName, 
                            true, true, nMaxStrLen);
                    else
                    {
                        ZipFileXlsx xlFile = 
                            DiceCommand.ParamFindByType<ZipFileXlsx>(parCommand);
                        rtwResult = axModel.ParseSheet<RawTable>(xlFile, 
                            true, true, nMaxStrLen);
                    }
                }
                else
                    ndHyperApp.CreateException(EnumStringTable.FileType);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "ImportSheet", "");
            }

            return rtwResult;
        }

        #endregion Gets_Sets

        #region BaseMethods

        /// <summary>
        /// Accepts any table without checking it.
        /// </summary>
        public override bool Init(SectorTable scTable)
        {
            return true;
        }

        #endregion BaseMethods

        #region Basic_Methods

        internal SceneImport(AnalyzerDlgNew parDlgNew)
            : base(parDlgNew)
        { }

        #endregion Basic
    }
}
