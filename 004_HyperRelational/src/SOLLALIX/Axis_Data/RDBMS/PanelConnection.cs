/*
 * Edits a database connection through a key-value form panel, where each property reads or writes
 * one named form field. Init copies a connection node's settings into the fields, and Apply copies
 * them back. For the AccessFile driver the database field shows the node's full file name. Apply
 * therefore leaves the node's database value untouched for that driver.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data.Relational;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using HyperRelational;

namespace SOLLALIX.Axis_Data.RDBMS;
internal class PanelConnection : RawPanelKeyValue{
	private const string Name = "PanelConnection";
	#region Campos do Form
	private const string c_formid = "txtId";
	private const string c_formdriver = "txtDriver";
	private const string c_formserver = "txtServer";
	private const string c_formdatabase = "txtDatabase";
	private const string c_formuid = "txtUid";
	private const string c_formpwd = "txtPwd";
	private const string c_formextra = "txtExtraParam";
	#endregion
	
	private HyperRelationalScene ndScene{get;set;}
	private LandScreen ndScreen => ndScene.ndScreen;

	/// <summary>
	/// Each property reads or writes its named form field directly, so the values live in the panel
	/// and not in this class.
	/// </summary>
	internal string atId	{get=>ValueStr(c_formid); set=> SetValue(c_formid, value);}
	internal string atDriver	{get=>ValueStr(c_formdriver); set=> SetValue(c_formdriver, value);}
	internal string atServer	{get=>ValueStr(c_formserver); set=> SetValue(c_formserver, value);}
	internal string atDatabase	{get=>ValueStr(c_formdatabase); set=> SetValue(c_formdatabase, value);}
	internal string atUId	{get=>ValueStr(c_formuid); set=> SetValue(c_formuid, value);}
	internal string atPwd	{get=>ValueStr (c_formpwd); set=> SetValue(c_formpwd, value);}
	internal string atExtra	{get=>ValueStr(c_formextra); set=> SetValue(c_formextra, value);}
	
	/// <summary>
	/// When a step throws, the exception is shown and false is returned, and fields set before the
	/// failing step keep their new values.
	/// </summary>
	internal bool Init(RelationalNodeData parNodeConn){
		bool blnRetorno = false;
		try {
			this.atId = parNodeConn.atId;
			this.atDriver = parNodeConn.atEdgeSql;
			this.atServer = parNodeConn.atServer;
			// Driver names compare by exact, case-sensitive text, so only "AccessFile" switches to
			// FullFileName.
			this.atDatabase = this.atDriver == "AccessFile" ? parNodeConn.FullFileName() : parNodeConn.atDatabase;
			this.atUId= parNodeConn.atUid;
			this.atPwd = parNodeConn.atPwd;
			this.atExtra= parNodeConn.atParams;
			blnRetorno = true;
		} catch (Exception e) {
			this.ndScreen.ShowException(e,  Name,  "Init");
		}
		return blnRetorno;
	}
	/// <summary>
	/// Copies the values the user edited in the form back to the connection.
	/// </summary>
	internal bool Apply(RelationalNodeData parNodeConn){
		bool blnRetorno = false;
		try {
			parNodeConn.atId = this.atId;
			parNodeConn.atEdgeSql = this.atDriver;
			parNodeConn.atServer = this.atServer;
			// An AccessFile connection keeps its file; the field shows its full path.
			if (this.atDriver != "AccessFile") parNodeConn.atDatabase = this.atDatabase;
			parNodeConn.atUid = this.atUId;
			parNodeConn.atPwd = this.atPwd;
			parNodeConn.atParams = this.atExtra;
			blnRetorno = true;
		} catch (Exception e) {
			this.ndScreen.ShowException(e,  Name,  "Apply");
		}
		return blnRetorno;
	}
	/// <summary>
	/// Wraps the given form element; the scene serves only for showing exceptions.
	/// </summary>
	internal PanelConnection(HyperRelationalScene parScene,  RawElement parElement) : base(parElement) {
		this.ndScene = parScene;
	}
	public override void Close()
	{
		this.ndScene = null;
		base.Close();        	
	}
	
}
