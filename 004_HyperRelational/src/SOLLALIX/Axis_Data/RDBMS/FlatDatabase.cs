/*
 * Runs a SQL console inside a flat panel. ConsolePanel loads the DatabaseConsole layout and binds
 * the query, output, search, record-count and splitter controls; it must succeed before the key
 * handlers, which use them. KeyDown maps Ctrl keys to running the query text, searching,
 * cancelling and switching focus. ExecuteQuery splits the text into statements, classifies each by
 * its first word and sends it to the database's SQL edge, except for two schema commands.
 * FormatResult writes each result as fixed-width text, and a shared cancel flag lets Ctrl+Q stop
 * it between rows.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Platform;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using HyperRelational;
using HyperRelational.Desktop;

namespace SOLLALIX.Axis_Data.RDBMS;
internal partial class FlatDatabase : DiceFlat {
	#region enum EnumTSql
	/// <summary>
	/// CommandType maps a statement's first word, lowercased, to a member through the key-value set
	/// the constructor builds from this enum. lst_Schema and sql_schema name console commands that
	/// ExecuteQuery routes to ListSchema and SqlSchema. None, for any other first word, sends the
	/// text to ArrayExecute.
	/// </summary>
	private enum EnumTSql{
		None ,
		Select ,
		Insert ,
		Update ,
		Delete ,
		Create ,
		Alter ,
		Drop,
		lst_Schema,
		sql_schema
	};
	#endregion
	
	private const string Name = "FlatDatabase";
	private HyperRelationalScene ndScene {get; set;}
	private LandScreen ndScreen => ndScene.ndScreen;
	private AxisDesktop axDesktop => this.ndScene.axDesktop;
	private PlatformKeyboard ndKeyboard => this.ndScene.ndKeyboard;
	/// <summary>
	/// Set by Ctrl+Q in KeyDown, cleared at the start of each ExecuteQuery, and checked by
	/// FormatResult before and after each row it writes.
	/// </summary>
	private bool atQueryCancel;
	/// <summary>
	/// Fetched on the first ListSchema call, whatever its arguments, and reused until Close
	/// releases it.
	/// </summary>
	private RawTable ndRootSchema{get;set;}
	private RawKeyValue ndSqlKeyValue{get;set;}
	private DiceDatabase ndDatabase{get;set;}
	private IEdgeSql ndEdgeSql => this.ndDatabase.ndEdgeSql;
	private RawTextBox ndQuery{get;set;}
	private RawTextBox ndOutPutTo{get;set;}
	private RawTextBox ndSearch{get;set;}
	private RawLabel ndRecordInfo{get;set;}
	private RawSplitter ndSplitter{get;set;}
	private string atSearchHolder;
	
	private const int c_row_query = 0;
	private const int c_row_splitter = 1;
	private const int c_row_outPutTo = 2;
	private const int c_row_grdStatus = 3;
	/// <summary>
	/// Loads the DatabaseConsole layout into the content area and binds the named controls. It
	/// returns false without binding anything when the layout fails to load. Otherwise the result
	/// comes from MicroCopy on the search box's current text.
	/// </summary>
	internal bool ConsolePanel(){
		bool blnRetorno = false;
		try {
			if(! this.FlatElement("DatabaseConsole",sollalix_Flat.Content))return blnRetorno;
			this.ndQuery = this.ndGrid.FindByName<RawTextBox>("txtQuery");
			this.ndOutPutTo = this.ndGrid.FindByName<RawTextBox>("txtResult");
			this.ndSearch = this.ndGrid.FindByName<RawTextBox>("txtSearch");
			this.ndRecordInfo = this.ndGrid.FindByName<RawLabel>("RecordInfo");
			this.ndSplitter = this.ndGrid.FindByName<RawSplitter>("Splitter");
			// Dragging the splitter runs SplitterDragAction, which recomputes this panel's size
			// limits.
			this.ndSplitter.DragAction(new ActionEvent(this.SplitterDragAction));
			this.atSearchHolder = ndSearch.atValue;
			blnRetorno = this.ndSearch.MicroCopy(this.ndSearch.atValue);
		} catch (Exception e) {
			this.ndScreen.ShowException(e,  Name,  "ConsolePanel");
		}
		return blnRetorno;
	}
	/// <summary>
	/// Caps the panel at the parent's width minus the burger menu control's width, e.g. 1000 minus
	/// 200 gives 800, and at the desktop's maximum height. When the parent is not a DiceBurgerMenu
	/// the cast throws, the exception is shown and false is returned.
	/// </summary>
	private bool SplitterDragAction(DiceCommand parCommand){
		bool blnRetorno = false;
		try {
			this.ndElement.RefreshMeasure();
			var mnuTest = (DiceBurgerMenu)this.ndParent;
			this.ndElement.atMaxWidth = this.ndParent.ndElement.atWidth - mnuTest.ndControl.atWidth;
			this.ndElement.atMaxHeight = this.axDesktop.MaxHeight(0);
			blnRetorno = true;
		} catch (Exception e) {
			this.ndScreen.ShowException(e,  Name,  "SplitterDragAction");
		}
		return blnRetorno;
	}
	/// <summary>
	/// Toggles focus between the query and the output box. Only when the query has focus does focus
	/// go to the output, so from the search box focus lands on the query. With parReset the caret
	/// of the newly focused box moves to the start.
	/// </summary>
	private void ChangeFocus(bool parReset) {
		try {
			if(this.ndQuery.IsFocusElement()){
				this.ndOutPutTo.Focus();
			}
			else{
				this.ndQuery.Focus();
			}
			if(parReset){
				ndKeyboard.FocusElement<RawTextBox>().atSelectionStart = 0;
			}
		} catch (Exception e) {
			this.ndScreen.ShowException(e,  Name,  "ChangeFocus");
		}
	}
	/// <summary>
	/// Selects the next case-insensitive occurrence of the search text in the focused box, starting
	/// at its caret. With no match the selection stays cleared and true is still returned.
	/// Searching from the search box first moves to the query with the caret at 0, so the search
	/// runs from the top.
	/// </summary>
	private bool ExecuteSearch() {
		bool blnRetorno = false;
		try {
			if(this.ndSearch.IsFocusElement()) ChangeFocus(true);
			var ctlFocus = this.ndKeyboard.FocusElement<RawTextBox>();
			if(ctlFocus == null)return false;
			// Stepping one past the current selection's start keeps a repeated Ctrl+F from finding
			// the same match: in "abc abc" with the first "abc" selected, the next search starts
			// at 1 and selects positions 4 to 7.
			if(ctlFocus.atSelectionLength > 0){
				ctlFocus.atSelectionStart += 1;
				ctlFocus.atSelectionLength = 0;
			}
			var intSelectionStart = ctlFocus.atValue.IndexOf(this.ndSearch.atValue,ctlFocus.atSelectionStart,StringComparison.InvariantCultureIgnoreCase);
			if(intSelectionStart > -1){
				ctlFocus.atSelectionStart = intSelectionStart;
				ctlFocus.atSelectionLength = this.ndSearch.atValue.Length;
			}
			blnRetorno = true;
		} catch (Exception e) {
			this.ndScreen.ShowException(e,  Name,  "ExecuteSearch");
		}
		return blnRetorno;
	}
	private bool ExecuteQuery() {
		bool blnRetorno = false;
		// Starts true and is cleared by a lst_Schema statement; it is not reset per statement, so
		// later statements in the same run are also written untruncated.
		var blnTruncate = true;
		int intQueryAffectedRecords = 0;
		try {
			// Clearing the flag here means a Ctrl+Q from an earlier run does not stop this one.
			this.atQueryCancel = false;
			this.ndOutPutTo.atValue = "";
			this.ndRecordInfo.atContent = "";
			// Splits at every semicolon, so "select 1; select 2;" gives two statements. Empty
			// pieces are dropped, and pieces left blank after trimming are skipped below.
			string[] arrQuerys = this.ndQuery.atValue.Split(new string[] { "; ", ";" }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string strQuery in arrQuerys) {
				var strItemQuery = strQuery.Trim();
				if (strItemQuery.Length == 0) continue;
				EnumTSql enumSql = this.CommandType(strItemQuery);
				RawTable[] arrQueryResult = null;
				switch (enumSql) {
					case EnumTSql.Insert:
						case EnumTSql.Update:
						case EnumTSql.Delete:
						case EnumTSql.Create:
						case EnumTSql.Alter:
						case EnumTSql.Drop:
						// A count of -1 or less writes nothing, zero writes the success message
						// and a positive count writes the row count. The continue skips the table
						// loop, whose array would still be null.
						intQueryAffectedRecords = this.ndEdgeSql.Execute(strItemQuery);
						if (intQueryAffectedRecords > -1)this.FormatResult(null, intQueryAffectedRecords,false);
						continue;
					case EnumTSql.lst_Schema:
						blnTruncate = false;
						arrQueryResult = new RawTable[] {this.ListSchema(strItemQuery)};
						break;
					case EnumTSql.sql_schema:
						arrQueryResult = new RawTable[] {this.SqlSchema(strItemQuery)};
						break;
					default  :
						// A recognised SELECT yields one table, while any unrecognised statement
						// goes to ArrayExecute, whose tables are each written in turn.
						arrQueryResult = (enumSql == EnumTSql.Select) ? new RawTable[] {this.ndEdgeSql.ExecuteSelect(strItemQuery, false)} : this.ndEdgeSql.ArrayExecute(strItemQuery, false);
						break;
				}
				foreach (RawTable rwrQueryResult in arrQueryResult) {
					if (rwrQueryResult != null)
						this.FormatResult(rwrQueryResult,intQueryAffectedRecords,blnTruncate);
				}
			}
		} catch (Exception e) {
			this.ndScreen.ShowException(e,  Name,  "ExecuteQuery");
		}
		return blnRetorno;
	}
	/// <summary>
	/// A missing or column-less table writes only the status message, and only when it also has no
	/// rows. Otherwise the record label gets the row count, and the table is written as a header, a
	/// dash rule and one fixed-width line per row. Exceptions are appended to the output box
	/// instead of shown.
	/// </summary>
	private bool FormatResult(RawTable parTable, int parRecordsAffected, bool parTruncate) {
		bool blnRetorno = false;
		try {
			string strItem = "Comando Executado com Sucesso\r\n";
			// A positive count replaces the default message, e.g. 3 gives "3 Linha(s) Afetada(s)".
			if (parRecordsAffected > 0) strItem = parRecordsAffected + " Linha(s) Afetada(s)" + GearScene.CrLf;
			if(parTable == null || parTable.scColumn.ndCount == 0){
				if(parTable == null || parTable.scRow.ndCount == 0){
					this.ndOutPutTo.AppendText(strItem);
				}
				return true;
			}
			
			// Uses the current culture's group separator, e.g. 12345 shows as 12,345 where that
			// separator is a comma.
			this.ndRecordInfo.atContent = parTable.scRow.ndCount.ToString("#,##0");
			var intFixedLength = new int[parTable.scColumn.ndCount];
			var arrHeader = new string[2];
			// Each width is the larger of the column's DefaultLength and its name's length, capped
			// at 8192. A column named CustomerName with DefaultLength 10 gets width 12.
			for(var intField = 0; intField <= parTable.scColumn.ndCount - 1; intField++){
				var intFieldLength = GearAux.Length(parTable.scColumn[intField].atName);
				intFixedLength[intField] = parTable.scColumn[intField].DefaultLength();
				if(intFixedLength[intField] < intFieldLength){
					intFixedLength[intField] = intFieldLength;
				}
				intFixedLength[intField] = (intFixedLength[intField] > 8192) ? 8192 : intFixedLength[intField];
				string strField = this.TruncateToMaxLength(parTable.scColumn[intField].atName,intFixedLength[intField]);
				arrHeader[0] += strField + " ";
				arrHeader[1] += GearScene.Replicate('-' , intFixedLength[intField]) + " ";
			}
			this.ndOutPutTo.AppendText( string.Join( GearScene.CrLf ,arrHeader) + GearScene.CrLf);
			// With an empty current view only the header is written.
			if(parTable.ndViewerCur.ndCount == 0) return true;
			if(this.atQueryCancel) return true;
			foreach (RawRow rowResult in parTable.scRow.ArrayNode()) {
				strItem = "";
				for(var intField = 0; intField <= parTable.scColumn.ndCount - 1; intField++){
					strItem += this.FormatToMaxLength(rowResult, intField, intFixedLength[intField], parTruncate);
					// A cell ending in CrLf already ends its line, so no space or extra line break
					// follows it.
					if(! strItem.EndsWith(GearScene.CrLf)) strItem += " ";
				}
				if(! strItem.EndsWith(GearScene.CrLf)) strItem += GearScene.CrLf;
				this.ndOutPutTo.AppendText(strItem);
				if (this.atQueryCancel) return true;
			}
			blnRetorno = true;
		} catch (Exception e) {
			this.ndOutPutTo.AppendText(e.Message);
		}
		return blnRetorno;
	}
	/// <summary>
	/// Pads a column name to its width; PadRight never shortens, and the width here is never below
	/// the name's length. A name ending in CrLf passes unchanged.
	/// </summary>
	private string TruncateToMaxLength(string parValue, int parFixedLength) {
		if (parValue.EndsWith(GearScene.CrLf)) return parValue;
		if (parFixedLength > 8192) return parValue;
		return parValue.PadRight(parFixedLength);
	}
	/// <summary>
	/// Pads one cell to the column width, a null cell as spaces only. With parTruncate a longer
	/// value is cut to width minus 3 plus "...", so width 5 turns "abcdefgh" into "ab..."; without
	/// it the value runs past the width. A width under 3 makes Substring throw, so the cell becomes
	/// empty and the exception is shown.
	/// </summary>
	private string FormatToMaxLength(RawRow parRow, int parField, int parLength, bool parTruncate) {
		string strItem = "";
		try {
			if (!parRow.IsValueNull(parField)) strItem = parRow.ValueStr(parField);
			int intPad = parLength - strItem.Length;
			if (parTruncate && intPad < 0) {
				strItem = strItem.Substring(0 , parLength - 3) + "...";
				intPad = 0;
			}
			if (intPad > 0) strItem = strItem + GearScene.Replicate(' ' , intPad);
		} catch (Exception e) {
			strItem = "";
			this.ndScreen.ShowException(e,  Name,  "FormatToMaxLength");
		}
		return strItem;
	}
	public bool Resize(ResizeCommand parCommand) {
		bool blnRetorno = false;
		try {
			var mnuTest = this.axDesktop.ndDesktopBorder;

			this.ndElement.RefreshMeasure();
			
			blnRetorno = true;
		} catch (Exception e) {
			this.ndScreen.ShowException(e,  Name,  "Resize");
		}
		return blnRetorno;
	}
	/// <summary>
	/// Returns true for a handled key and false for any other. Tab toggles focus without moving the
	/// caret.
	/// </summary>
	public override bool KeyDown(DiceCommand parCommand) {
		bool blnRetorno = true;
		try {
			switch (parCommand.atKey)
			{
				// The keys come with Ctrl (LandScreen.KeyDownCtrl hands them to the desktop's flat):
				// Ctrl+Q cancels, Ctrl+F searches, Ctrl+Enter runs the query.
				case sollalix_Key.Q:
					this.atQueryCancel = true;
					break;
				case sollalix_Key.F:
					this.ExecuteSearch();
					break;
				case sollalix_Key.Enter:
					this.ExecuteQuery();
					break;
				case sollalix_Key.Tab:
						this.ChangeFocus(false);
					break;
				default:
					blnRetorno = false;
					break;
			}
		} catch (Exception e) {
			this.ndScreen.ShowException(e,  Name,  "KeyDown");
		}
		return blnRetorno;
	}
	/// <summary>
	/// "sql_schema" and a query: the query's result, with its field schema.
	/// </summary>
	private RawTable SqlSchema(string parQuery) {
		// Runs everything after the first space, so "sql_schema select * from t" runs "select *
		// from t". With no space, IndexOf gives -1 and the whole text is passed.
		return this.ndEdgeSql.ExecuteSelect(parQuery.Substring(parQuery.IndexOf(' ') + 1), true);
	}
	/// <summary>
	/// Parses a command word, an optional table and field word, then key/value pairs split at / or
	/// :. For example, "lst_schema Orders/Sort:Name" lists the columns of Orders sorted by Name.
	/// One word returns the cached root schema; two ask for a table's columns. Any failure, such as
	/// a key without a value, shows the exception and returns null.
	/// </summary>
	private RawTable ListSchema(string parQuery) {
		RawTable rwtRetorno = null;
		try {
			if(this.ndRootSchema == null)this.ndRootSchema = this.ndEdgeSql.DbSchema(sollalix_DbSchema.Root, null, null);
			var arrListSchemaParams = parQuery.Split(new char[] { '/' ,':' }, StringSplitOptions.RemoveEmptyEntries);
			var arrList = arrListSchemaParams[0].Split();
			if(arrList.Length == 1){
				rwtRetorno = this.ndRootSchema;
			}
			else if(arrList.Length == 2){
				rwtRetorno = this.ndEdgeSql.DbSchema(sollalix_DbSchema.TableColumns, arrList[1], null);
			}
			else{
				var arrFields = new string[3];
				arrFields[2] = arrList[2];
				// Split() keeps an empty entry for a trailing space, so "lst_schema Orders " gives
				// an empty third word, which is passed as null.
				if(GearAux.Length(arrFields[2]) == 0){
					arrFields[2] = null;
				}
				rwtRetorno = this.ndEdgeSql.DbSchema(sollalix_DbSchema.TableColumns, arrList[1] ,arrFields);
			}
			
			if(arrListSchemaParams.Length > 1){
				// Pairs are read as key then trimmed value, and the table is re-selected by its
				// Fields, RowFilter and Sort values.
				RawKeyValue kvwFilter = new RawKeyValue("Fields; RowFilter; Sort");
				for (int i = 1; i < arrListSchemaParams.Length; i += 2)
					kvwFilter[arrListSchemaParams[i]] = arrListSchemaParams[i + 1].Trim();
				rwtRetorno = rwtRetorno.Select(false,kvwFilter.ValueStr("Fields"),kvwFilter.ValueStr("RowFilter"),kvwFilter.ValueStr("Sort"));
				
			}
			
		} catch (Exception e) {
			rwtRetorno = null;
			this.ndScreen.ShowException(e,  Name,  "ListSchema");
		}
		return rwtRetorno;
	}
	/// <summary>
	/// Lowercases the first whitespace-separated word, e.g. "SELECT * FROM t" is looked up as
	/// "select". An unknown word or a failure gives None.
	/// </summary>
	private EnumTSql CommandType(string parQuery) {
		
		string strKeyWord;
		EnumTSql enuRetorno = EnumTSql.None;
		try {
			String[] arrQuery = parQuery.Split();
			strKeyWord = arrQuery[0].ToLower();
			if(this.ndSqlKeyValue.ExistKey(strKeyWord)){
				enuRetorno = this.ndSqlKeyValue.ValueAs<EnumTSql>(strKeyWord);
			}
			
		} catch (Exception e) {
			this.ndScreen.ShowException(e,  Name,  "CommandType");
		}
		return enuRetorno;
	}
	/// <summary>
	/// Builds the keyword map once, and sets the scene and database that ndScreen and ndEdgeSql are
	/// reached through.
	/// </summary>
	internal FlatDatabase(HyperRelationalScene parHyperScene,  DiceDatabase parDatabase) : base(parHyperScene.ndRender){
		this.ndScene = parHyperScene;
		this.ndDatabase = parDatabase;
		this.ndSqlKeyValue = GearBase.EnumKeyValue(typeof(EnumTSql), true);
	}
	/// <summary>
	/// Releases the owned keyword map and cached root schema and drops the scene and database
	/// references before the base class closes.
	/// </summary>
	public override void Close()
	{
		this.ndSqlKeyValue?.Close();
		this.ndSqlKeyValue = null;
		this.ndRootSchema?.Close();
		this.ndRootSchema = null;
		this.ndScene = null;
		this.ndDatabase = null;
		base.Close();        	
	}
}
