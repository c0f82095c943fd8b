/*
 * Form base that lays a data table's form out on a fixed grid of cells, given by the c_ row and
 * column constants, and builds its menu, buttons and bottom toolbar. Clicks on the menu and
 * toolbar go to the inherited Execute, so actions are resolved by name. Init picks the application
 * whose render is used, initializes the base with that render and writes default settings into the
 * table's key-value store. Focus requests run in the background and find their element in scInput
 * by key, and Close releases this class's parts before the base's.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_Action;
using SOLLALIX.View_AppXml;
using SOLLALIX.View_Const;
using SOLLALIX.View_Control;
using SOLLALIX.View_Core;
using SOLLALIX.View_Task;
using System;

namespace SOLLALIX.Axis_Flatland
{

	public class FlatForm : FlatData
	{	
		#region Attributes

		private const string Name = "FlatForm";
		
		// ØØDICE LayoutForm
		public const int c_ToggleRow 	 = 0;
		/// <summary>
		/// Row and column of each part in the form layout grid; the bottom bar cell is the one
		/// SetTBarBottom uses.
		/// </summary>
		public const int c_ToggleCol 	 = 0;
		public const int c_TitleRow 	 = 0;
		public const int c_TitleCol 	 = 1;
		public const int c_SideTabRow1 = 0;	
		protected const int c_SideTabRow2 = 2;
		public const int c_SideTabCol 	 = 2;
		public const int c_MenuRow		 = 1;
		public const int c_MenuCol 		 = 0;
		public const int c_FieldsRow 	 = 1;
		public const int c_FieldsCol 	 = 1;
		protected const int c_SideContentRow = 1;
		protected const int c_SideContentCol = 2;
		protected const int c_DownContentRow1 = 2;
		protected const int c_DownContentCol1 = 1;
		protected const int c_DownContentRow2 = 3;
		protected const int c_DownContentCol2 = 1;
		protected const int c_BottomBarRow = 4;
		protected const int c_BottomBarCol = 1;
		#endregion
		
		/// <summary>
		/// Keyboard service shared through GearViewCore, used to move focus.
		/// </summary>
		private PlatformKeyboard ndKeyboard => GearViewCore.ndKeyboard;

		public hcFormViewMode atViewMode { get; set; }

		/// <summary>
		/// True only for VirtualDetailDataGrid instances, whatever the view mode.
		/// </summary>
		public bool atIsDetail => this is VirtualDetailDataGrid; 		

		protected string atFieldFocus { get; set; }

		public string atStyle { get; private set; }


		/// <summary>
		/// establece ações padrão para cinco images basicas
		/// ou de acordo com parametro imagens são carregadas
		/// proceder redesign: somente para transações de inclusão e alteracao
		/// ------------------
		/// inclusao: insert,accept,ignore,back,exit
		/// alteracao (update): update,accept,ignore,back,exit
		/// </summary>
		/// <param name="parImgs"></param>
		/// <returns></returns>
		public RawElement LoadFormMenu(string parName,XamlImage[] parImg,int parRow,int parCol)
		{
			RawElement tpRet = null;
			try
			{
				// One menu entry per image, each added under its id; the grid is placed at the
				// given cell and aligned to the top.
				XamlGrid tpMenuXml = new XamlGrid(parName+"_Menu");
				tpMenuXml.Init(parImg.Length,1); // colunas menu
				tpMenuXml.GridCell(parRow,parCol);
				tpMenuXml.SetValue("VerticalAlignment","Top");
				foreach (XamlImage tpImg in parImg)
				{	
					tpMenuXml.MarkupAdd(tpImg.atId,tpImg);
				}
				tpRet = this.ndRender.Parse(tpMenuXml);
				// Every image click goes to Execute, which resolves the action from the command.
				tpRet.MouseClick(new ActionEvent(this.Execute));					
			}
			catch ( Exception err )
			{
				tpRet = null;
				this.ShowException(err,Name,"LoadFormMenu");
			}
			return tpRet;
		}
		
		#region ndGrid
		/// <summary>
		/// Exposes the base grid publicly; reads and writes both go to base.ndGrid.
		/// </summary>
		public new RawGrid ndGrid
		{
			get { return base.ndGrid; }
			set { base.ndGrid = value; }
		}
		
		public RawPanelKeyValue scInput { get; set; }

		public RawTextSpan ndTitle { get; protected set; }
		
		/// <summary>
		/// The grid's first child parsed as a panel; throws while ndGrid is unset.
		/// </summary>
		public RawPanel ndRecordBar => ndGrid[0].Parse<RawPanel>();

		public RawPanel ndTBarBottom { get; set; }

		public RawTextSpan ndFormTitle { get; set; }

		public RawTextSpan ndStatusInfo { get; set; }
		
		public RawScrollArea ndScroll { get; protected set; }
	
		#endregion
		
		#region Initializing
		
		public virtual RawPanel SetTBarBottom(string parToolBarProp,string parToolBarDefault)
		{
			RawPanel tpRet;
			string tpToolBar = "";
			try
			{
				// The toolbar name comes from the table settings when that key has a non-empty
				// value, else from the default; an empty or whitespace name means no toolbar, and
				// null is returned.
				tpToolBar = this.ndKeyValue.ValueLength(parToolBarProp)>0 ? this.ndKeyValue.ValueStr(parToolBarProp) : parToolBarDefault;
				if ( string.IsNullOrWhiteSpace(tpToolBar) )
				{
					return null;
				}
				tpRet = this.ndLandApp.rcMenu.GetToolBar(tpToolBar);
				if ( tpRet==null )
				{
					// An unknown toolbar name is reported through ShowException together with the
					// name, and null is returned.
					throw new Error_Object_Found("ToolBar",tpToolBar);
				}
				tpRet.MouseClick(new ActionEvent(this.Execute));
				tpRet.CellSet(c_BottomBarRow,c_BottomBarCol);
			}
			catch ( Exception err)
			{
				tpRet = null;
				this.ShowException(err,Name,"SetTBarBottom",tpToolBar);
			}
			return tpRet;
		}

		public XamlImage FormButton(int parRow,string parId,string parToolTip,string parUri)
		{
			XamlImage tpRet = null;
			try
			{
				tpRet = new XamlImage(parId);
				// The image sits in column 0 of the requested row, and its tag carries the name of
				// the view mode.
				tpRet.atStyle = "hover_6_36";
				tpRet.GridCell(parRow,0);
				tpRet.atToolTip = parToolTip;
				tpRet.atSource = GearPath.FullPath(parUri);
				tpRet.atTag = this.atViewMode.ToString();
			}
			catch ( Exception err)
			{
				tpRet = null;
				ShowException(err,Name,"FormButton");
			}
			return tpRet;
		}



		/// <summary>
		/// no layout do form o combo e criado com filter!
		/// </summary>
		/// <param name="parField"></param>
		/// <param name="parInput"></param>
		/// <returns></returns>
		protected string ComboSql(NodeField parField,string parInput)
		{
			string tpRet;
			try
			{
				// An empty string is returned when building the query fails.
				tpRet = new RawPanelKeyValue(ndElement).ComboSql(parField,parInput);
			}
			catch ( Exception err)
			{
				tpRet = string.Empty;
				ShowException(err,Name,"ComboSql");
			}
			return tpRet;
		}
		
		protected bool FormArea(string parName,double parMaxWidth,double parMaxHeight)
		{
			bool tpRet = false;
			try
			{
				// Replaces ndScroll with an empty scroll area limited to the given maximum size.
				this.ndScroll = new RawScrollArea(parName) {atMaxWidth=parMaxWidth,atMaxHeight=parMaxHeight};
				tpRet = true;
			}
			catch ( Exception err)
			{
				ShowException(err,Name,"FormArea");
			}		
			return tpRet;
		}
		
		protected bool AsyncFieldFocus()
		{
			return this.AsyncFieldFocus(this.atFieldFocus);
		}
		
		protected bool AsyncFieldFocus(string parElement)
		{
			// The element key travels in the command's action name, and KeyboardFocus reads it
			// back to find the input in scInput.
			GearAction.CommandBackground(new ActionEvent(this.KeyboardFocus),new DiceCommand(parElement));
			return true;
		}

		private bool KeyboardFocus(DiceCommand parCommand)
		{
			return this.ndKeyboard.SetFocus(scInput[parCommand.atAction]);		
		}

		protected bool Init()
		{
			bool tpInit = false;
			try
			{	
				RawKeyValue tpRoot;
				LandApplication tpApp;
				// The table's own file application is preferred, else the inherited ndSollaLixApp
				// is used; if the file application is not a LandApplication, tpApp is null and the
				// resulting exception is reported.
				if ( this.ndRawTable.ndFileApp!=null )
				{
					tpApp = this.ndRawTable.ndFileApp as LandApplication;
				}
				else
				{
					tpApp = this.ndSollaLixApp;
				}
				if ( !Init(tpApp.ndRender) )
				{
					return tpInit;
				}
				tpRoot  = this.ndRawTable.ndKeyValue;
				tpRoot.SetDefault("FormTitle",this.ndRawTable.atName);		
				// Info mode stops after the title default and returns true; other modes also get
				// the insert, update, delete, filter, record-info and highlight defaults.
				if ( this.atViewMode==hcFormViewMode.Info )
				{
					return true;
				}
				tpRoot.SetDefault("CanInsert",true);
				tpRoot.SetDefault("CanUpdate",true);
				tpRoot.SetDefault("CanDelete",true);
				tpRoot.SetDefault("CanFilter",true);			
				tpRoot.SetDefault(ConstForm.DynFrmRecordInfo,true);
				tpRoot.SetDefault(ConstForm.DynFrmHighLightRow,false);			
				tpInit = true;
			}
			catch ( Exception err )
			{	
				this.ShowException(err,Name,"Init");
			}			
			return tpInit;
		}

		#region Open/Close

		
		public FlatForm(string parBaseName,RawTable parTable,hcFormViewMode parViewMode)
				: base(parBaseName,parTable)
		{
			// Each form starts with the same style name and takes the view mode from the caller.
			this.atStyle = "pnl_black_25";	
			this.atViewMode = parViewMode;
		}
		
		public override void Close()
		{
			// This class's own parts are closed and cleared before the base Close runs.
			this.ndScroll?.Close();
			this.ndScroll = null;
			this.ndFormTitle?.Close();
			this.ndFormTitle = null;
			this.ndStatusInfo?.Close();
			this.ndStatusInfo = null;
			this.ndTBarBottom?.Close();
			this.ndTBarBottom = null;
			this.scInput?.Close();
			this.scInput = null;
			base.Close();
		}
		#endregion
		
		#endregion
	}
}
