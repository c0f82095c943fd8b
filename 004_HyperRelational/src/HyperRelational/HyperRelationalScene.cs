/*
 * Routes the shift, scene-bar and desktop commands of a relational work scene to its scene
 * evaluator, its user-app rack or the base scene. Init must run first: it passes a new
 * SceneEvaluator to the base class and, only if that succeeds, builds the user-app rack and the
 * flat app that the handlers dereference. ShiftScene handles Start (through SceneStart), Add and
 * Open; Close releases what Init and SetUserHyperApp set. Most handlers catch exceptions, report
 * them through ndScreen with the scene name and method name, and return false or null.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Data.RDBMS;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Cube_AppXml;
using HyperRelational.HyperApp;

namespace HyperRelational
    {
    public class HyperRelationalScene : InteractWorkScene
        {
        /// <summary>
        /// Passed as the source label to every ShowException call, alongside the name of the
        /// failing method.
        /// </summary>
        private const string Name = "HyperRelationalScene";

#region Properties

        /// <summary>
        /// Hides the base member and casts with "as", so it yields null if the base evaluator is
        /// not a SceneEvaluator; Init installs one, and Close guards it with "?.".
        /// </summary>
        public new SceneEvaluator ndEvaluator => base.ndEvaluator as SceneEvaluator;

        /// <summary>
        /// A direct cast: a base dialog of another type throws InvalidCastException, while a null
        /// base dialog comes through as null, which SceneStart checks.
        /// </summary>
        internal new RelationalDlgNew ndDlgNew => (RelationalDlgNew)base.ndDlgNew;

        // ---- Aggregation
        internal DiceDatabase ndDatabase { get; set; }

        /// <summary>
        /// Only SetUserHyperApp assigns this, and Close closes it and sets it back to null.
        /// </summary>
        internal HyperApplication ndUserHyperApp { get; private set; }

        /// <summary>
        /// Assigned by ShiftScene's Add branch only when the view port initialises.
        /// </summary>
        internal SharedManager ndSharedMan { get; set; }

        // ---- Composition
        internal RackUserApp rcUserApp { get; private set; }

        /// <summary>
        /// Created by InitFlatApp during Init; ShiftScene's Add branch reads the hyper app through
        /// it.
        /// </summary>
        internal SectorFlatApp scFlatApp { get; private set; }

        internal RelationalManager ndRelationalMan { get; private set; }

        /// <summary>
        /// Lazy accessor: the first call creates the manager for this scene, and every later call
        /// returns that same instance until something else changes the property.
        /// </summary>
        internal RelationalManager LoadRelationalMan()
            {
            if (ndRelationalMan == null)
                ndRelationalMan = new RelationalManager(this);
            return ndRelationalMan;
            }

        #endregion Properties

        /// <summary>
        /// Returns the dialog to show, or null: Auto cancels the command and shows nothing, and
        /// Prompt returns the dialog only when FlatElement reports true.
        /// </summary>
        internal FlatDialog SceneStart(DiceCommand parCommand)
            {
            string xmlFile;
            FlatDialog ndResult = null;

            try
                {
                // Only Auto and Prompt (the shipped StartType) are handled; any other start type
                // leaves the result null and the command untouched.
                switch (ndHyperApp.atStartType)
                    {
                    case sollalix_HyperStart.Auto:
                        xmlFile = parCommand.atParamString;
                        if (ndHyperApp.atConnectionId.Length > 0)
                            xmlFile = GearPath.FileExtension(xmlFile);
                        // Cancelling the command tells the caller that Auto start needs no further
                        // handling of it.
                        parCommand.atCancel = true;
                        break;

                    case sollalix_HyperStart.Prompt:
                        // The dialog is built on the first Prompt start and reused on later ones.
                        if (ndDlgNew == null)
                            SetDlgNew(new RelationalDlgNew(this));
                        if (ndDlgNew.FlatElement())
                            ndResult = ndDlgNew;
                        // Runs whether or not FlatElement succeeded, so the dialog is started even
                        // when null is returned.
                        ndDlgNew.HttpTextStart(parCommand);
                        break;
                    }
                }
            catch (Exception e)
                {
                ndResult = null;
                ndScreen.ShowException(e, Name, "SceneStart");
                }
            return ndResult;
            }

        internal void SetUserHyperApp(HyperApplication parUsrApp)
            {
            ndUserHyperApp = parUsrApp;
            }

        internal void InitFlatApp()
            {
            scFlatApp = new SectorFlatApp(this);
            }

        /// <summary>
        /// Returns true only after deserialising the hyper app, linking master and detail data, and
        /// refreshing every face's texture; a false from either of the first two steps returns
        /// false before any texture is touched.
        /// </summary>
        public override bool ProjectOpen(ZipFileProject parFileProject)
            {
            var ndResult = false;

            try
                {
                if (!axProject.rcData.Deserialize(ndHyperApp))
                    return ndResult;

                if (!axProject.rcData.SetMasterDetail(ndHyperApp, true))
                    return ndResult;

                RackFace rackFace = new RackFace();

                foreach (DiceFace diceFace in rcFace.ArrayNode())
                    ndEvaluator.RefreshTexture(axViewPort, diceFace, axProject.rcData);

                ndResult = true;
                }
            catch (Exception e)
                {
                ndScreen.ShowException(e, Name, "ProjectOpen");
                }
            return ndResult;
            }

        /// <summary>
        /// Looks up the relational table behind the current face, turns off its filtering and opens
        /// it in the form editor with -1 as the second argument; any exception during the lookup or
        /// edit is reported and yields false.
        /// </summary>
        public override bool FaceEdit()
            {
            var ndResult = false;

            try
                {
                RelationalTable ndRelTable =
                    rcData.ValueAs<RelationalTable>(axViewPort.ndCurrentFace.atTableId);
                ndRelTable.atCanFilter = false;
                ndResult = ndEvaluator.FormEdit(ndRelTable, -1);
                }
            catch (Exception e)
                {
                ndScreen.ShowException(e, Name, "FaceEdit");
                }
            return ndResult;
            }

        public override bool FaceInfo(RawPoint parPoint)
            {
            // Unlike the other handlers this has no try/catch, so exceptions from the evaluator
            // propagate to the caller.
            return ndEvaluator.FaceInfo(axViewPort.ndCurrentFace, parPoint);
            }

        public override bool ShowDesktop(RawPoint parPoint)
            {
            bool ndResult = false;
            try
                {
                ndResult = axDesktop.ShowDesktop(parPoint.X, parPoint.Y, ndHyperApp, GearScene.tBarFace);
                }
            catch (Exception e)
                {
                ndScreen.ShowException(e, Name, "ShowDesktop");
                }
            return ndResult;
            }

        public override bool SceneCommand(DiceCommand parCommand)
            {
            var ndResult = false;
            // Stays empty when no face is current, and that empty id is what TableCurProps and
            // TableInitialProps then receive.
            string tableId = "";

            try
                {
                if (axViewPort.ndCurrentFace != null)
                    tableId = axViewPort.ndCurrentFace.atTableId;

                switch (parCommand.TestAction<EnumSceneBar>())
                    {
                    case EnumSceneBar.tbiAppProps:
                        ndResult = rcUserApp.AppProps(parCommand);
                        break;

                    case EnumSceneBar.tbiStartUp:
                        ndResult = rcUserApp.StartUpApp(parCommand);
                        break;

                    case EnumSceneBar.tbiMenuMan:
                        ndResult = rcUserApp.AppMenu(parCommand);
                        break;

                    case EnumSceneBar.mnuBackGround:
                        ndResult = ndEvaluator.ActConfig(parCommand);
                        break;

                    case EnumSceneBar.tbiSharedTable:
                        ndResult = rcUserApp.SharedSectorTable(parCommand);
                        break;

                    case EnumSceneBar.tbiSharedRelation:
                        // The relation is opened with an empty first argument; only the command
                        // carries its context.
                        ndResult = rcUserApp.SharedSectorRelation("", parCommand);
                        break;

                    case EnumSceneBar.mnuSharedUser:
                        ndResult = rcUserApp.SharedSectorUser();
                        break;

                    case EnumSceneBar.mnuSharedGroup:
                        ndResult = rcUserApp.SharedSectorGroup();
                        break;

                    case EnumSceneBar.mnuDatabaseConsole:
                        ndResult = rcUserApp.DatabaseConsole();
                        break;

                    case EnumSceneBar.tbiTableCurProps:
                        ndResult = rcUserApp.TableCurProps(tableId, parCommand);
                        break;

                    case EnumSceneBar.tbarTableInitialProps:
                        ndResult = rcUserApp.TableInitialProps(tableId, parCommand);
                        break;

                    // ---- Export/Import
                    case EnumSceneBar.tbarExportSchema:
                        ndResult = ndEvaluator.SchemaExport();
                        break;

                    // ---- Table Relation
                    case EnumSceneBar.tbarRelationInner:
                        // The four join buttons differ only in the join type passed to SharedJoin:
                        // Inner, Left, Right or Full.
                        ndResult = rcUserApp.SharedJoin(sollalix_JoinType.Inner);
                        break;

                    case EnumSceneBar.tbarRelationLeft:
                        ndResult = rcUserApp.SharedJoin(sollalix_JoinType.Left);
                        break;

                    case EnumSceneBar.tbarRelationRight:
                        ndResult = rcUserApp.SharedJoin(sollalix_JoinType.Right);
                        break;
                    case EnumSceneBar.tbarRelationFull:
                        ndResult = rcUserApp.SharedJoin(sollalix_JoinType.Full);
                        break;

                    case EnumSceneBar.tbarRelationMerge:
                        ndResult = rcUserApp.MergeTables();
                        break;

                    case EnumSceneBar.tbarFaceApply:
                        ndResult = ndEvaluator.FaceApply();
                        break;

                    // Lingua/Nazione
                    case EnumSceneBar.tbiLocale:
                    // These labelled cases fall through to the same base call as default, so
                    // removing a label changes nothing; giving one its own branch changes who
                    // handles it.
                    case EnumSceneBar.tbiCulture:
                    // ---- Create Table
                    case EnumSceneBar.tbarSharedAdd:
                    case EnumSceneBar.tbiDatabaseTable:
                    case EnumSceneBar.tbarDbColumnFilter:
                    case EnumSceneBar.tbarDbRowFilter:
                    case EnumSceneBar.tbarSchemaCalcToData:
                    case EnumSceneBar.tbarSchemaDistinct:
                    case EnumSceneBar.tbarCriteriaResult:
                    case EnumSceneBar.tbarSchemaTableApply:
                    case EnumSceneBar.tbarImportTable:
                    default:
                        ndResult = base.SceneCommand(parCommand);
                        break;
                    }
                }
            catch (Exception e)
                {
                ndScreen.ShowException(e, Name, "SceneCommand");
                }
            return ndResult;
            }

        public override bool DesktopCommand(DiceCommand parCommand)
            {
            var ndResult = false;
            string tableId = "";

            try
                {
                // Uses the view port's current-model flag, rather than a null check, as the guard
                // before reading the current face's table id.
                if (axViewPort.atCurrentModel)
                    tableId = axViewPort.ndCurrentFace.atTableId;

                switch (parCommand.TestAction<EnumSceneBar>())
                    {
                    case EnumSceneBar.BurgerMenu:
                        ndResult = ndEvaluator.MainMenuTree();
                        break;

                    case EnumSceneBar.tbarCriteriaResult:
                        ndResult = ndEvaluator.CriteriaResult(tableId);
                        break;

                    case EnumSceneBar.tbarFaceMenu:
                        ndResult = ndEvaluator.ShowFaceMenu(tableId);
                        break;

                    case EnumSceneBar.tbarFaceRefresh:
                        ndResult = ndEvaluator.RefreshTexture(tableId);
                        break;

                    default:
                        ndResult = base.DesktopCommand(parCommand);
                        break;
                    }
                }
            catch (Exception e)
                {
                ndScreen.ShowException(e, Name, "DesktopCommand");
                }
            return ndResult;
            }

        /// <summary>
        /// On an exception the command is cancelled and null is returned; Add reports view-port
        /// failure through atCancel rather than an exception.
        /// </summary>
        public override FlatDialog ShiftScene(DiceCommand parCommand)
            {
            FlatDialog ndResult = null;

            try
                {
                // ParseAction is used here, where the other handlers use TestAction, because this
                // dispatches on sollalix_ShiftType rather than EnumSceneBar.
                switch (parCommand.ParseAction<sollalix_ShiftType>())
                    {
                    case sollalix_ShiftType.Start:
                        ndResult = SceneStart(parCommand);
                        break;

                    case sollalix_ShiftType.Add:
                        // The hyper application of the current scene (the command's parameter) must
                        // be read before the dialog and view port are set up.
                        scFlatApp.GetHyperApp(parCommand);
                        SetDlgNew(new RelationalDlgNew(this));
                        // atCancel is the inverse of the view-port result, so a failed
                        // initialisation cancels the shift and leaves ndSharedMan unset.
                        parCommand.atCancel = !axScenery.InitViewPort(false);
                        if (!parCommand.atCancel)
                            ndSharedMan = new SharedManager(this);
                        break;

                    case sollalix_ShiftType.Open:
                        RackData rackData = axProject.rcData;
                        // Compares each face's stored LastUpdate with its table's atLastUpdate in
                        // the project data and refreshes only faces whose dates do not match; a
                        // face whose dates match is left as loaded.
                        foreach (DiceFace diceFace in rcFace.ArrayNode())
                            {
                            if (!GearBase.MatchDates(
                                diceFace.ValueStr("LastUpdate"), rackData[diceFace.atTableId].atLastUpdate))
                                ndEvaluator.RefreshTexture(diceFace.atTableId);
                            }
                        break;
                    }
                }
            catch (Exception e)
                {
                parCommand.atCancel = true;
                ndScreen.ShowException(e, Name, "ShiftScene");
                }
            return ndResult;
            }

        /// <summary>
        /// The base init receives the new evaluator; if it returns false, the rack and flat app
        /// stay unset and Init returns false.
        /// </summary>
        public override bool Init()
            {
            var ndResult = false;

            try
                {
                if (base.Init(new SceneEvaluator(this)))
                    {
                    rcUserApp = new RackUserApp(this);
                    InitFlatApp();

                    // Copies this scene's screen into GearScene's static field, so code reached
                    // through GearScene reports to the same screen.
                    GearScene.ndScreen = ndScreen;
                    ndResult = true;
                    }
                }
            catch (Exception e)
                {
                ndScreen.ShowException(e, Name, "Init");
                }
            return ndResult;
            }

        /// <summary>
        /// Closes and drops the user hyper app, drops the racks, closes the evaluator through the
        /// base-backed property, and calls the base Close last.
        /// </summary>
        public override void Close()
            {
            ndUserHyperApp?.Close();
            ndUserHyperApp = null;

            rcUserApp = null;
            scFlatApp = null;

            ndEvaluator?.Close();

            base.Close();
            }
        }
    }
