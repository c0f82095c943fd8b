/*
 * Wraps a raw table in a scene-aware data table that ties itself to a hyper application when
 * constructed and picks its SQL or content data edge. It also creates on demand, and caches, one
 * prompt, one edit form, one result grid and one data sheet. Filter views, row updates and
 * textures drawn from the rendered sheet are built on those pieces. ResetUI closes them in a fixed
 * order before Close hands off to the base table. RowFile gives typed access to the columns of a
 * file row, and TableFile wraps its rows in RowFile and records new file entries with their
 * location split into stored path, name and temporary folder.
 */
using System;
using System.Linq;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Cube_3D;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using z_SOLLALIX.Deprecated;

namespace SOLLALIX.Axis_Data
{
    public class LandDataTable : RawTable
    {
        private const string Name = "LandDataTable";
        private AxisProject axProject => AxisMundi.axProject;
        private AxisScenery axScenery => AxisMundi.axScenery;
        /// <summary>
        /// Resolved through the global scenery at each read, so it follows whichever scene is
        /// current.
        /// </summary>
        internal LandScene ndCurrentScene => axScenery.ndCurrentScene;
        internal new NodeRelation ndRelation { get => base.ndRelation; set => base.ndRelation = value; }
        /// <summary>
        /// Null when the root is not a RackData. SetDataEdge falls back to the project data only
        /// when the root itself is null.
        /// </summary>
        internal RackData rcData => scRoot as RackData;
        public new RawDataView ndViewerFull => base.ndViewerFull;
        internal new RawDataView ndViewerUser => base.ndViewerUser;

        /// <summary>
        /// Read from ndFileApp, which TieTable assigns in every constructor. It is null if that
        /// object is not a HyperApplication.
        /// </summary>
        public HyperApplication ndHyperApp => ndFileApp as HyperApplication;
        /// <summary>
        /// Cached UI pieces, at most one of each. The CreateOrGet methods fill them and the Reset
        /// methods close and clear them.
        /// </summary>
        private DicePrompt ndDicePrompt { get; set; }
        private DiceEdit ndDiceEdit { get; set; }
        private DiceDataGrid ndDiceGrid { get; set; }
        private FlatDataSheet ndDataSheet { get; set; }


        /// <summary>
        /// Only checks for null, so a cached prompt of a subclass type is returned as it is rather
        /// than replaced by a plain DicePrompt.
        /// </summary>
        public DicePrompt CreateOrGetPrompt()
        {
            if (ndDicePrompt == null)
            {
                ndDicePrompt = CreateOrGetPrompt<DicePrompt>();
            }

            return ndDicePrompt;
        }
        /// <summary>
        /// The cache is keyed by exact type: a cached prompt whose runtime type is not exactly T (a
        /// subclass also counts as different) is dropped and a new T form is created. On an
        /// exception the error is shown and whatever is cached, possibly null, is returned cast to
        /// T.
        /// </summary>
        public T CreateOrGetPrompt<T>() where T : DicePrompt
        {
            try
            {
                if (ndDicePrompt != null && typeof(T).Equals(ndDicePrompt.GetType()) == false)
                {
                    ndDicePrompt = null;
                }
                if (ndDicePrompt == null)
                {
                    ndDicePrompt = CreateForm<T>() as DicePrompt;
                }
            }
            catch (Exception e)
            {
                AxisMundi.ShowException(e, Name, "CreateOrGetPrompt");
            }
            return ndDicePrompt as T;
        }
        /// <summary>
        /// Only checks for null, so a cached grid of a subclass type is returned as it is.
        /// </summary>
        internal DiceDataGrid CreateOrGetDataGrid()
        {
            if (ndDiceGrid == null)
            {
                ndDiceGrid = CreateOrGetDataGrid<DiceDataGrid>();
            }
            return ndDiceGrid;
        }
        /// <summary>
        /// Same exact-type caching as CreateOrGetPrompt&lt;T&gt;, applied to the result grid slot.
        /// </summary>
        public T CreateOrGetDataGrid<T>() where T : DiceDataGrid
        {
            try
            {
                if (ndDiceGrid != null && typeof(T).Equals(ndDiceGrid.GetType()) == false)
                {
                    ndDiceGrid = null;
                }
                if (ndDiceGrid == null)
                {
                    ndDiceGrid = CreateForm<T>() as DiceDataGrid;
                }
            }
            catch (Exception e)
            {
                AxisMundi.ShowException(e, Name, "CreateOrGetDataGrid");
            }
            return ndDiceGrid as T;
        }
        internal DiceEdit CreateOrGetEdit()
        {
            if (ndDiceEdit == null)
            {
                ndDiceEdit = CreateOrGetEdit<DiceEdit>();
            }
            return ndDiceEdit;
        }
        /// <summary>
        /// DiceInfo satisfies the DiceEdit constraint, so info forms share the single edit slot and
        /// replace a cached edit form of any other type.
        /// </summary>
        public T CreateOrGetDiceInfo<T>() where T : DiceInfo
        {
            return CreateOrGetEdit<T>();
        }
        /// <summary>
        /// Same exact-type caching as CreateOrGetPrompt&lt;T&gt;, applied to the edit form slot.
        /// </summary>
        public T CreateOrGetEdit<T>() where T : DiceEdit
        {
            try
            {
                if (ndDiceEdit != null && typeof(T).Equals(ndDiceEdit.GetType()) == false)
                {
                    ndDiceEdit = null;
                }
                if (ndDiceEdit == null)
                {
                    ndDiceEdit = CreateForm<T>() as DiceEdit;
                }
            }
            catch (Exception e)
            {
                AxisMundi.ShowException(e, Name, "CreateOrGetEdit");
            }
            return ndDiceEdit as T;
        }
        /// <summary>
        /// Built once and reused until ResetDataGrid. It renders through this table's own hyper
        /// app, or through the current scene's when the table has none. On failure the error is
        /// shown and the field, possibly still null, is returned.
        /// </summary>
        public FlatDataSheet CreateOrGetDataSheet()
        {
            try
            {
                if (ndDataSheet == null)
                {
                    HyperApplication rcHyperApp = ndHyperApp ?? ndCurrentScene.ndHyperApp;
                    ndDataSheet = new FlatDataSheet(this);
                    ndDataSheet.Init(rcHyperApp.ndRender);
                }
            }
            catch (Exception e)
            {
                AxisMundi.ShowException(e, Name, "CreateOrGetDataSheet");
            }
            return ndDataSheet;
        }


        /// <summary>
        /// Turns the sector's nodes into a where clause through the table's SQL edge and stores it,
        /// with the ordering, on the full viewer. It returns false only when building the clause
        /// throws.
        /// </summary>
        public bool SetFullViewer(SectorWhere parWhere, string parOrderBy)
        {
            bool bHasVariable = false;
            bool rcReturn = false;

            try
            {
                string whereClause = ndEdgeSql.WhereClause(parWhere.ArrayNode(), ref bHasVariable);

                rcReturn = SetFullViewer(whereClause, parOrderBy);
            }
            catch (Exception e)
            {
                AxisMundi.ShowException(e, Name, "SetFullViewer");
            }
            return rcReturn;
        }
        /// <summary>
        /// Only records the clause and ordering on the full viewer and always returns true. No
        /// query is run here.
        /// </summary>
        public bool SetFullViewer(string parWhere, string parOrderBy)
        {
            ndViewerFull.atWhere = parWhere;
            ndViewerFull.atOrderBy = parOrderBy;

            return true;
        }
        /// <summary>
        /// The data sheet grid is rendered first, and the bordered texture is drawn only when that
        /// succeeds. Errors propagate to the caller. Reading atLastUpdate here may stamp the
        /// current date if the table had none.
        /// </summary>
        public bool GridTexture(RawPoint parResolution, RackFace parRcFace)
        {
            bool rcReturn = false;

            try
            {
                FlatDataSheet rcDataSheet = CreateOrGetDataSheet();
                if (rcDataSheet.RenderDataGrid())
                {
#pragma warning disable
                    rcReturn = GearWpfImaging.BorderedDataGrid(parRcFace, parResolution, rcDataSheet.ndElement, rcDataSheet.ndRawTable, rcDataSheet.SerieWidth(), rcDataSheet.arRowHeight, atLastUpdate);
#pragma warning restore
                }
            }
            catch (Exception) { throw; }

            return rcReturn;
        }

		public bool CreateTexture(AxisViewPort parViewPort, RackFace rcFace, int parNumFaces, string parExtraName, object parExtraValue)
        {
			// The extra name and value pass through unchanged with the viewport resolution.
			return Gear_old_Texture.CreateTexture(parViewPort.atResolution, rcFace, this, parNumFaces, parExtraName, parExtraValue);

		}
        /// <summary>
        /// Builds new faces into a fresh RackFace. It then swaps the texture of the face registered
        /// under this table's name for the first new face. Exceptions propagate.
        /// </summary>
        protected virtual bool RefreshTexture(AxisViewPort parViewport, RackFace parRcFace, int parFaces)
        {
            bool rcReturn = false;

            try
            {
                RackFace rcNewFaces;
                if (Gear_old_Texture.CreateTexture(parViewport.atResolution, rcNewFaces = new RackFace(), this, parFaces, "", ""))
                {
                    rcReturn = parRcFace.GetByTableId(atName).ChangeFaceTexture(rcNewFaces[0]);
                }
            }
            catch (Exception) { throw; }

            return rcReturn;
        }
        /// <summary>
        /// Builds one face and appends it to parRcFace. Without parLoad it returns true straight
        /// away. With parLoad the viewport organizes the faces, and the project is marked altered
        /// only if that succeeds.
        /// </summary>
        protected bool CreateTexture(AxisViewPort parViewport, RackFace parRcFace, bool parLoad)
        {
            bool rcReturn = false;

            try
            {
                RackFace rcNewFaces;
				if (Gear_old_Texture.CreateTexture(parViewport.atResolution, rcNewFaces = new RackFace(), this, 1, "", ""))
                {
                    parRcFace.Add(rcNewFaces[0]);

                    if (parLoad == false) { return true; }

                    if (parViewport.FaceOrganizer(parRcFace, parLoad))
                    {
                        axProject.atAltered = rcReturn = true;
                    }
                }
            }
            catch (Exception) { throw; }

            return rcReturn;
        }
        
        

        /// <summary>
        /// parArgs must hold at least three comma-separated parts, trimmed: field name, search text
        /// and replacement. Extra parts are ignored. Example: "Title, -, _" on a row whose Title is
        /// "a-b" returns "a_b".
        /// </summary>
        public string Replace(int parRowCur, string parArgs)
        {
            string[] values = parArgs.Split(new char[] { ',' });
                
            return Replace(parRowCur, values[0].Trim(), values[1].Trim(), values[2].Trim());
        }
        public string Replace(int parRowCur, string parFieldName, string parFind, string parSubst)
        {
            // Only the returned string changes; the row value itself is left as it was.
            return scRow[parRowCur].ValueStr(parFieldName).Replace(parFind, parSubst);
        }
        /// <summary>
        /// Writes every key of parKeyValue into every row matched by parWhere. No matching rows
        /// still counts as success; only an exception returns false. The key array is read up to
        /// atCount, so the two must agree.
        /// </summary>
        public bool Update(RawKeyValue parKeyValue, string parWhere)
        {
            bool rcReturn = false;

            try
            {
                string rFld;
                string[] arFld = parKeyValue.ArrayKey();

                RawRow[] ArRow = scRow.Select(parWhere);
                for (int r = 0; r < ArRow.Length; r += 1)
                {
                    for (int c = 0; c < parKeyValue.atCount; c += 1)
                    {
                        rFld = arFld[c];
                        ArRow[r][rFld] = parKeyValue[rFld];
                    }
                }

                rcReturn = true;
            }
            catch (Exception e)
            {
                AxisMundi.ShowException(e, Name, "Update");
            }

            return rcReturn;
        }

        /// <summary>
        /// ContentFile uses the content edge of the rack root, or of the project data when the
        /// table has no root. Any other source uses the SQL edge of the current scene's hyper app.
        /// </summary>
        public bool SetDataEdge(sollalix_TableSource parContentType)
        {
            bool rcReturn = false;
            
            if (parContentType == sollalix_TableSource.ContentFile)
            {
                RackData crRoot = (scRoot == null) ? axProject.rcData : rcData;

                rcReturn = SetDataEdge(crRoot.ndEdgeContent);
            }
            else
            {
                rcReturn = SetDataEdge(ndCurrentScene.ndHyperApp.ndEdgeSql);
            }

            return rcReturn;
        }

        /// <summary>
        /// Empty where and order texts together drop the user view. Any non-empty part builds a new
        /// view over this table, replacing the previous one.
        /// </summary>
        public bool SetUserViewer(string parWhere, string parOrderBy)
        {
            bool rcReturn = false;

            try
            {
                if (GearAux.Length(parWhere) + GearAux.Length(parOrderBy) == 0)
                {
                    base.ndViewerUser = null;
                }
                else
                {
                    base.ndViewerUser = new RawDataView(this, parWhere, parOrderBy);
                }

                rcReturn = true;
            }
            catch (Exception e)
            {
                AxisMundi.ShowException(e, Name, "SetUserViewer");
            }

            return rcReturn;
        }

        /// <summary>
        /// Virtual so that subclasses can build detail tables of their own type.
        /// </summary>
        public virtual LandDataTable CreateDetailTable(NodeTable parTable, HyperApplication parHyperApp)
        {
            return new LandDataTable(parTable, parHyperApp);
        }
        /// <summary>
        /// Replaces any existing detail sector with a new one for this table and always returns
        /// true.
        /// </summary>
        public bool CreateSectorDetail(HyperApplication parHyperApp)
        {
            base.scDetail = new LandTableDetail(this, parHyperApp);

            return true;
        }
        public new LandTableDetail scDetail => base.scDetail as LandTableDetail;
        /// <summary>
        /// True only for the exact text Detail under the TableType key.
        /// </summary>
        internal bool IsDetail => ndKeyValue.ValueStr("TableType") == "Detail";


        /// <summary>
        /// Reading has a side effect: when LastUpdate is empty, the current date string is stored
        /// first. The first read therefore fixes the stamp that later reads return.
        /// </summary>
        public string atLastUpdate
        {
            get
            {
                if (ndKeyValue.ValueLength("LastUpdate") == 0)
                {
                    ndKeyValue["LastUpdate"] = GearBase.GetDateStr();
                }

                return ndKeyValue.ValueStr("LastUpdate");
            }
        }

        /// <summary>
        /// The hyper app is taken from the root of the table's root. It is null if that object is
        /// not a HyperApplication.
        /// </summary>
        private bool TieTable(NodeTable parTable)
        {
            return TieTable(parTable.ndRoot.ndRoot as HyperApplication);
        }
        /// <summary>
        /// Fills the owner scene from the project id only when it is blank. If the table has no SQL
        /// edge, the hyper app is given one (the project content edge is used when it has none),
        /// and the table adopts it. The app is then stored in ndFileApp, which ndHyperApp reads. An
        /// error is shown and returns false, and any steps already done stay in place.
        /// </summary>
        private bool TieTable(HyperApplication parHyperApp)
        {
            bool rcReturn = false;
            try
            {
                if (string.IsNullOrWhiteSpace(atOwnerScene))
                {
                    atOwnerScene = parHyperApp.ndDiceProject.atId;
                }

                if (ndEdgeSql == null)
                {
                    if (parHyperApp.ndEdgeSql == null)
                    {
                        parHyperApp.SetEdgeSql(axProject.rcData.ndEdgeContent);
                    }

                    SetDataEdge(parHyperApp.ndEdgeSql);
                }
                ndFileApp = parHyperApp;

                rcReturn = true;
            }
            catch (Exception e)
            {
                AxisMundi.ShowException(e, Name, "TieTable");
            }
            return rcReturn;
        }
        public bool Init(RawTable parTable)
        {
            return this.Init(parTable, "", "");
        }
        /// <summary>
        /// A null source returns true without changing anything, and a failed base Init returns
        /// false before the view is set. Both filter texts replace the full viewer's, so empty
        /// strings clear them.
        /// </summary>
        internal bool Init(RawTable parTable, string parWhere, string parOrderBy)
        {
            bool rcReturn = false;

            try
            {
                if (parTable == null) { return true; }
                if (base.Init(parTable) == false) { return rcReturn; }

                ndViewerFull.atWhere = parWhere;
                ndViewerFull.atOrderBy = parOrderBy;
                rcReturn = true;
            }
            catch (Exception e)
            {
                AxisMundi.ShowException(e, Name, "Init");
            }
            return rcReturn;
        }

        /// <summary>
        /// The copy made by the base class is tied to the same hyper app as this table.
        /// </summary>
        public LandDataTable Duplicate()
        {
            return new LandDataTable(base.Duplicate(), this.ndHyperApp);
        }
        public LandDataTable(RawTable parTable, SectorField parScField, HyperApplication parHyperApp) : base(parTable, parScField)
        {
            TieTable(parHyperApp);
        }
        /// <summary>
        /// parTable must be a LandDataTable, and the new table is tied to its hyper app.
        /// </summary>
        public LandDataTable(RawTable parTable, SectorField parScField) : base(parTable, parScField)
        {
            TieTable((parTable as LandDataTable).ndHyperApp);
        }
        public LandDataTable(NodeTable parTable, HyperApplication parHyperApp) : base(parTable)
        {
            TieTable(parHyperApp);
        }
        public LandDataTable(NodeTable parTable) : base(parTable)
        {
			TieTable(parTable);
		}
        public LandDataTable(RawTable parRawTable, NodeTable parNodeTable) : base(parRawTable, parNodeTable)
        {
			TieTable(parNodeTable);
		}
        public LandDataTable(RawTable parTable, HyperApplication parHyperApp) : base(parTable)
        {
            TieTable(parHyperApp);
        }
        public LandDataTable(string parTableName) : this(new RawTable(parTableName), new SectorField()) { }

        #region Close resources

        /// <summary>
        /// Closes and clears the data sheet, so the next CreateOrGetDataSheet builds a fresh one.
        /// </summary>
        private bool ResetDataGrid()
        {
			if (ndDataSheet != null) { ndDataSheet.Close(); }
			ndDataSheet = null;
			return true;

		}

        /// <summary>
        /// The edit form's detail is reset before the form closes. The edit sector is closed and
        /// cleared along with it.
        /// </summary>
        public bool ResetFormEdit()
        {
            if (ndDiceEdit != null) { ndDiceEdit.ResetDetail(); ndDiceEdit.Close(); }
            ndDiceEdit = null;

            if (scEdit != null) { scEdit.Close(); }
            scEdit = null;
            return true;
        }

        /// <summary>
        /// Calls ResetUI on each detail table, so the reset recurses through nested details, and
        /// stops at the first one that fails. No detail sector, or an empty list, counts as
        /// success.
        /// </summary>
        public bool ResetDetail()
        {
            bool rcReturn = false;

            if (scDetail == null) { return true; }

            LandDataTable[] ndList = scDetail.ArrayNode(true);
            rcReturn = ndList.Length == 0;
            foreach (var item in ndList)
            {
                if ((rcReturn = item.ResetUI()) == false) { break; }
            }

            return rcReturn;
        }
        /// <summary>
        /// Closes and clears the prompt form together with the filter-query sector, and always
        /// returns true.
        /// </summary>
        public bool ResetFilterCriteria()
        {
            if (ndDicePrompt != null) { ndDicePrompt.Close(); }
            ndDicePrompt = null;

            if (scFilterQuery != null) { scFilterQuery.Close(); }
            scFilterQuery = null;

            return true;
        }
        /// <summary>
        /// Closes and clears the result grid together with the filter-data sector, and always
        /// returns true.
        /// </summary>
        public bool ResetFilterResult()
        {
            if (ndDiceGrid != null) { ndDiceGrid.Close(); }
            ndDiceGrid = null;

            if (scFilterData != null) { scFilterData.Close(); }
            scFilterData = null;

            return true;
        }

        /// <summary>
        /// The order is data sheet, edit form, detail tables, filter criteria, then filter results.
        /// It stops at the first false, which in this code can come only from ResetDetail, and the
        /// later pieces stay open.
        /// </summary>
        public bool ResetUI()
        {
            bool rcReturn = false;

            if (ResetDataGrid()==false) { return rcReturn; }
            if (ResetFormEdit() == false) { return rcReturn; }
            if (ResetDetail() == false) { return rcReturn; }
            if (ResetFilterCriteria() == false) { return rcReturn; }
            rcReturn = ResetFilterResult();

            return rcReturn;
        }
        public override void Close()
        {
            // UI forms are released before the base table closes.
            ResetUI();

            base.Close();
        }

        #endregion
    }

    /// <summary>
    /// Typed view over a file row: each property reads or writes one column named by the constants
    /// below.
    /// </summary>
    public class RowFile : RawRow
    {
        private const string Name = "RowFile";
        internal const string c_pk_file = "pk_file";
        internal const string c_h4x_wrksid = "h4x_worksceneid";
        internal const string c_h4x_Path = "h4x_filepath";
        internal const string c_h4x_FileName = "h4x_filename";
        internal const string c_h4x_mime = "h4x_filemime";
        internal const string c_h4x_tpface = "h4x_facetype";
        internal const string c_h4x_zippath = "h4x_zippath";
        internal const string c_h4x_tmppath = "h4x_tmppath";
        internal const string c_h4x_textloaded = "h4x_textloaded";

        public bool atTextLoaded
        {
            get { return ValueBool(c_h4x_textloaded); }
            set { SetValue(c_h4x_textloaded, value); }
        }
        public int atPKey => ValueInt(c_pk_file);
        public string atFilePath
        {
            get { return ValueStr(c_h4x_Path); }
            internal set { SetValue(c_h4x_Path, value); }
        }
        public string atTmpPath
        {
            get { return ValueStr(c_h4x_tmppath); }
            internal set { SetValue(c_h4x_tmppath, value); }
        }
        public string atFileName
        {
            get { return ValueStr(c_h4x_FileName); }
            internal set { SetValue(c_h4x_FileName, value); }
        }
        public string atMime
        {
            get { return ValueStr(c_h4x_mime); }
            internal set { SetValue(c_h4x_mime, value); }
        }
        public sollalix_Texture atFaceType
        {
            get { return ValueEnum<sollalix_Texture>(c_h4x_tpface); }
            internal set { SetValue(c_h4x_tpface, value); }
        }
        public string atWorkSceneId
        {
            get { return ValueStr(c_h4x_wrksid); }
            internal set { SetValue(c_h4x_wrksid, value); }
        }
        public string atZipPath
        {
            get { return ValueStr(c_h4x_zippath); }
            internal set { SetValue(c_h4x_zippath, value); }
        }

        /// <summary>
        /// A URL in the file path marks the file as remote.
        /// </summary>
        public bool IsRemoteFile => GearPath.IsUrl(atFilePath);
        /// <summary>
        /// A remote file resolves to its temporary folder instead of the URL. For example, a URL
        /// path with tmp folder T gives T joined with the file name, while a local path is joined
        /// with the name directly.
        /// </summary>
        public string FullPath()
        {
            string retPath = atFilePath;

            if (IsRemoteFile) { retPath = atTmpPath; }

            retPath = GearPath.Combine(retPath, atFileName);

            return retPath;
        }

        /// <summary>
        /// Creates the folder when it is missing, and gives up with false if that fails. The tmp
        /// path is recorded on the row before the write, so it stays set even when saving the bytes
        /// fails. Exceptions propagate.
        /// </summary>
        internal bool TmpSave(string parTmpPath, string parFileName, byte[] parByte)
        {
            bool rcReturn = false;

            try
            {
                if (GearPath.FolderExists(parTmpPath) == false && GearPath.FolderCreate(parTmpPath) == false)
                { return rcReturn; }

                atTmpPath = parTmpPath;
                rcReturn = GearPath.SaveBinary(GearPath.Combine(atTmpPath, parFileName), parByte);
            }
            catch (Exception) { throw; }

            return rcReturn;
        }
        public bool IsMime(string parMime)
        {
            return GearAux.IsEqualStr(atMime, parMime);
        }
        internal RowFile(RawRow parRawRow) : base(parRawRow) { }
    }
    /// <summary>
    /// File table whose rows come back as RowFile wrappers. Add records a file with its location
    /// split into stored path, name and temporary folder.
    /// </summary>
    public class TableFile : LandDataTable
    {
        private const string Name = "TableFile";
        /// <summary>
        /// Table id used when looking up relations from file rows to other tables.
        /// </summary>
        public const string c_id = "sollalix_File";

        /// <summary>
        /// Each access wraps the base row in a new RowFile, so two reads give distinct wrapper
        /// objects over the same row.
        /// </summary>
        public new RowFile this[int index] => (ParseRow(base[index]));
        public int atCurrentPKey => ndCurRow.atPKey;

        private LandScreen ndScreen => ndHyperApp.ndLandScene.ndScreen;
        /// <summary>
        /// Last row of the current viewer; the viewer must not be empty.
        /// </summary>
        public new RowFile ndLastRow => ParseRow(base.ndViewer[ndViewer.ndCount - 1]);
        public new RowFile ndCurRow => ParseRow(base.ndCurRow);

        public RawRelation GetRelation(string parRelated) { return scRoot.scRelation.RelationByTable(c_id, parRelated); }
        /// <summary>
        /// Finds the relation from the file table to the row's table and returns the first primary
        /// row for it as a RowFile. At least one such row must exist.
        /// </summary>
        public RowFile ParentRow(RawRow parRowFace) { return ParseRow(GetRelation(parRowFace.atName).PrimaryRows(parRowFace)[0]); }

        /// <summary>
        /// Wraps every row of the row sector. On an exception the error is shown and null is
        /// returned, not an empty array.
        /// </summary>
        public RowFile[] ArrayNode()
        {
            int iIndex = -1;
            RowFile[] rcReturn;
            try
            {
                RawRow[] arRow = scRow.ArrayNode();
                rcReturn = new RowFile[arRow.Length];
                foreach (var item in arRow)
                {
                    // iIndex begins at -1, so the pre-increment fills index 0 first.
                    rcReturn[iIndex += 1] = ParseRow(item);
                }
            }
            catch (Exception e)
            {
                rcReturn = null;
                ndScreen.ShowException(e, Name, "ArrayNode");
            }
            return rcReturn;
        }

        public bool Add(string parWorkSceneId, string parPath, string parFileName, string parMime, sollalix_Texture parFaceType)
        {
            bool rcReturn = false;
            try
            {
                string rcFileName, rcTmpPath;

                // A remote file with a rooted local name keeps the local file's name, and that
                // file's folder becomes the tmp path, so FullPath resolves to the local copy.
                if (GearPath.IsUrl(parPath) && GearPath.IsRooted(parFileName))
                {
                    rcFileName = GearPath.FileName(parFileName);
                    rcTmpPath = GearPath.FolderName(parFileName);
                }
                else if (GearPath.IsUrl(parPath))
                {
                    // A remote file without a rooted name has every occurrence of the name cut
                    // from the URL. For example, a URL ending in /a/b.png with name b.png is
                    // stored ending in /a/, and the name is kept separately.
                    rcFileName = parFileName;
                    if (string.IsNullOrWhiteSpace(rcFileName) == false)
                    {
                        parPath = parPath.Replace(rcFileName, "");
                    }
                    rcTmpPath = "";
                }
                else if (parPath.EndsWith(parFileName))
                {
                    // A local path ending in the name: a .json file is split into folder and name.
                    // Any other file is stepped up one level first, so the stored name comes from
                    // the containing folder and the stored path from the level above it.
                    if (GearPath.FileExtension(parFileName) == ".json")
                    {
                        rcFileName = GearPath.FileName(parPath);
                        parPath = GearPath.FolderName(parPath);
                    }
                    else
                    {
                        parPath = GearPath.FolderName(parPath);
                        rcFileName = GearPath.FileName(parPath);
                        parPath = GearPath.FolderName(parPath);
                    }
                    rcTmpPath = "";
                }
                else if (GearPath.IsRooted(parFileName))
                {
                    // A rooted name with an unrelated path: the path is kept, and only the last
                    // part of the name is stored.
                    rcFileName = GearPath.FileName(parFileName);
                    rcTmpPath = "";
                }
                else
                {
                    // No case matched, so the row is saved with an empty name and tmp folder.
                    rcFileName = "";
                    rcTmpPath = "";
                }

                RowFile rcRow = ParseRow(scRow.Create());

                rcRow.atWorkSceneId = parWorkSceneId;
                rcRow.atFilePath = parPath;
                rcRow.atFileName = rcFileName;
                rcRow.atMime = parMime;
                rcRow.atTmpPath = rcTmpPath;
                rcRow.atFaceType = parFaceType;

                // Only PDF and PNG get a zip folder; other mime types leave it unset.
                switch (parMime)
                {
                    case "application/pdf":
                        rcRow.atZipPath = "Doc";
                        break;
                    case "image/png":
                        rcRow.atZipPath = "images/";
                        break;
                }

                // The result is whatever SaveRow reports. Exceptions are shown and give false.
                rcReturn = rcRow.SaveRow();
            }
            catch (Exception e)
            {
                ndScreen.ShowException(e, Name, "Add");
            }
            return rcReturn;
        }

        private RowFile ParseRow(RawRow parRow)
        {
            return new RowFile(parRow);
        }

        /// <summary>
        /// Builds folder/name.ext with special characters removed from the base name only. Every
        /// occurrence of the extension text is cut before cleaning. Returns empty text on error.
        /// </summary>
        private string ZipEntryKey(string parFolder, string parFileName)
        {
            string rcReturn;
            try
            {
                string sExtension = GearPath.FileExtension(parFileName);
                rcReturn = string.Format("{0}/{1}{2}", parFolder, GearBase.RemoveSpecial(parFileName.Replace(sExtension, "")), sExtension);
            }
            catch (Exception e)
            {
                rcReturn = "";
                ndScreen.ShowException(e, Name, "ZipEntryKey", parFileName);
            }

            return rcReturn;
        }

        internal TableFile(NodeTable parTable) : base(parTable) { }
    }
}
