/*
 * Edit form over one table row. It tracks the current row position, builds a scrolling grid of
 * input controls from the table's field definitions, and reads input values back for applying. The
 * field sector is the table's edit sector when there is one, else its plain field sector, chosen
 * once and cached. SetRow and IncrementRow move between rows, with the Insert value standing for a
 * new empty record built from the fields visible in FormEdit. The re-flow FormLayout needs
 * ndScroll to already hold a grid, as the building FormLayout leaves it, and the action and state
 * methods are overridable hooks that return true here.
 */
using System;
using SOLLALIX.Axis_Data;
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_2D;
using SOLLALIX.View_AppXml;
using SOLLALIX.View_Const;
using SOLLALIX.Markup_WPF;

namespace SOLLALIX.Axis_Flatland
{
	public class FlatDataEdit : FlatForm
	{	
		#region Attributes

		private const string Name = "FlatDataEdit";
		
		/// <summary>
		/// atribui valor ao input (Edit) =============================
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		protected RawIndex this[string key]
		{
			// Requires ndFormInput to be set, otherwise this throws NullReferenceException.
			get
			{
				return this.ndFormInput.ValueAs<RawIndex>(key);
			}
		}

		protected RawIndex this[int index]
		{
			get
			{
				return this.ndFormInput.ValueAs<RawIndex>(index);
			}
		}
		#endregion
		
		#region Nodes
		
		/// <summary>
		/// Position of the current row in the current view, or the Insert value while a new record
		/// is being edited.
		/// </summary>
		public int atFilterRow { get; protected set; }

		public bool atCanFilter => this.ndRawTable.atCanFilter;

		/// <summary>
		/// Verifica se houve mudança nos valores do
		/// Edit, comparado ao td
		/// </summary>
		protected bool atAltered { get; set; }

		/// <summary>
		/// Number of label-and-input pairs per row used by the re-flow FormLayout; the constructor
		/// sets it to 1.
		/// </summary>
		protected int atExpand;


		protected RawKeyValue ndFormInput { get; set; }

		/// <summary>
		/// Cache behind scField: filled on first read with the table's edit sector, or with its
		/// field sector when there is no edit sector, and not re-read afterwards.
		/// </summary>
		private SectorField pScField { get; set; }

		/// <summary>
		/// retorna o scField ativo (edit,list ou original)
		/// </summary>
		protected SectorField scField => this.pScField ?? (this.pScField = this.ndRawTable.scEdit) ?? (this.pScField = this.ndRawTable.scField);
		
		#endregion
		
		#region Private/Protected
		/// <summary>
		/// Field nodes for the keys marked visible in FormEdit.
		/// </summary>
		protected NodeField[] ArrayField()
		{
			return this.scField.ArrayNode(ArrayVisible());
		}

		protected string[] ArrayVisible()
		{
			return this.scField.ArrayKey(sollalix_Visible.FormEdit);
		}

		protected int IncrementRow(int parInc)
		{
			int tpRow = -1;
			try
			{
				tpRow = parInc;
				// Insert is stored unchanged; other values are offsets added to the current row
				// and clamped. In a 5-row view, row 3 plus 1 gives 4, row 4 plus 1 gives 5, which
				// is reduced to 4, and row 0 minus 1 gives 0.
				if ( tpRow!=(int)sollalix_Row.Insert )
				{					
					tpRow = tpRow + this.atFilterRow;
					if ( tpRow<0 )
					{
						tpRow = 0;
					}
					if ( tpRow > ndRawTable.ndViewerCur.ndCount - 1)
					{
						tpRow--;
					}
				}
				this.atFilterRow = tpRow;
			}
			catch ( Exception err)
			{
				this.ShowException(err,Name,"IncrementRow");
			}
			return tpRow;
		}
		#endregion
		
		#region Public

		public virtual IKeyValue SetRow(int parRow)
		{
			IKeyValue tpRow = null;
			try
			{
				this.atFilterRow = parRow;
				// Insert yields a new empty key-value filled with the visible field nodes; any
				// other value is fetched from the table by row index, and an error returns null
				// after being reported.
				if ( this.atFilterRow==(int)sollalix_Row.Insert )
				{
					tpRow = new RawKeyValue();
					((RawKeyValue)tpRow).Fill(this.ArrayField());
				}
				else
				{
					tpRow = ndRawTable.ByRowIndex(parRow);
				}
			}
			catch ( Exception err)
			{
				tpRow = null;
				this.ShowException(err,Name,"SetRow");
			}
			return tpRow;
		}	

		#region Form

		protected RawKeyValue InputForApply(NodeField[] parField)
		{			
			RawKeyValue tpRet;
			try
			{
				// Reads the current values of the given fields from the inputs under ndElement;
				// returns null when that fails.
				tpRet = new RawPanelKeyValue(this.ndElement).ForApply(parField);
			}
			catch ( Exception err )
			{
				tpRet = null;
				this.ShowException(err,Name,"InputForApply");
			}
			return tpRet;
		}

		protected bool FormLayout(SectorField parScField,RawKeyValue parListInput,ActionEvent parActLabel)
		{	
			bool tpRet = false;
			int tpRow = 0;
			int tpCol = 0;
			// Two cells per row; the column counter wraps after each input once it has passed the
			// last column.
			int tpExpand = 2;
			try
			{
				RawIndex[] tpArrayInput = parListInput.ArrayOf<RawIndex>();
				XamlScroll tpScroll = new XamlScroll(this.atBaseName + "_fields");
				XamlGrid tpGridInput = new XamlGrid(this.atBaseName + "_grid_fields");
				tpGridInput.Init(tpArrayInput.Length,tpExpand,true,true);
				foreach ( RawIndex tpInput in tpArrayInput )
				{
					foreach ( RawMarkup tpElement in tpInput.ArrayOf<RawMarkup>() )
					{
						tpGridInput.Add(tpRow,tpCol,tpElement);
						tpCol++;
					}
					// Wrapping is checked once per input, not per element: an input with two
					// elements fills columns 0 and 1 and moves to the next row, while a
					// single-element input leaves the next input starting in column 1.
					if ( tpCol>tpExpand-1 )
					{
						tpCol = 0;
						tpRow++;
					}
				}
				tpScroll.SetContent(tpGridInput);
				// The parsed scroll area is kept in ndScroll, and it is what the other FormLayout
				// overload re-flows.
				this.ndScroll = ndRender.Parse<RawScrollArea>(tpScroll);
								
				RawGrid tpGrid = this.ndScroll.GetContent<RawGrid>();
				if ( parActLabel!=null )
				{
					tpGrid.MouseClick(parActLabel);
				}
				//----------------------------------	KEYBOARD FOCUS (listener control)			
				foreach ( string tpElement in parScField.ArrayKey(sollalix_Input.ComboColor) )
				{
					// Key preview lets each combo kind react to keyboard input; the null check
					// skips keys that have no element in the grid.
					tpGrid[tpElement]?.Parse<RawComboBox>().SetKeyPreview();
				}
				foreach ( string tpElement in parScField.ArrayKey(sollalix_Input.ComboFont) )
				{
					tpGrid[tpElement]?.Parse<RawComboBox>().SetKeyPreview();
				}
				foreach ( string tpElement in parScField.ArrayKey(sollalix_Input.ComboBox) )
				{
					tpGrid[tpElement]?.Parse<RawComboBox>().SetKeyPreview();
				}
				tpRet = true;				
			}
			catch ( Exception err )
			{
				this.ShowException(err,Name,"FormLayout");
			}		
			return tpRet;
		}

		protected bool FormLayout(RawKeyValue parListInput)
		{	
			bool tpRet = false;
			int tpRow = 0;
			int tpCol = 0;
			try
			{
				string[] tpList = parListInput.ArrayKey();
				RawGrid tpGrid = this.ndScroll.GetContent<RawGrid>();
				// Rows are the key count divided by atExpand plus one, and columns are twice
				// atExpand: with atExpand 1 and 5 keys that is 6 rows of 2 columns, and the
				// existing children are placed row by row in their current order.
				tpGrid.RowColDef((tpList.Length/this.atExpand)+1,this.atExpand*2); // float wrap
				foreach ( RawElement tpElement in tpGrid.ArrayNode() )
				{
					tpElement.CellSet(tpRow,tpCol);
					tpCol++;
					if ( tpCol>tpGrid.atColCount-1 )
					{
						tpRow++;
						tpCol = 0;
					}
				}
				tpRet = true;				
			}
			catch ( Exception err )
			{
				this.ShowException(err,Name,"FormLayout");
			}		
			return tpRet;
		}
		
		
		#endregion
		
		#region Actions

		/// <summary>
		/// Overridable action hooks; the base versions do nothing and report success.
		/// </summary>
		public virtual bool ActionDetailTab(DiceCommand parCommand)
		{
			return true;
		}

		public virtual bool ActionEdit(hcFormButton parCommand)
		{
			return true;
		}
		
		public virtual bool ActionEdit(DiceCommand parCommand)
		{
			return true;
		}

		public virtual bool ActionLabel(DiceCommand parCommand)
		{
			return true;
		}
		
		#endregion
		
		
		#region State
		
		/// <summary>
		/// State hooks for loading and detail editing; the base versions do nothing and return
		/// true.
		/// </summary>
		public virtual bool LoadRow()
		{
			return true;
		}
		
		public virtual bool LoadRow_Deprecated(int parRow)
		{
			return true;
		}

		/// <summary>
		/// Carrega o form com dados uma linha
		/// </summary>
		/// <param name="parRow"></param>
		/// <returns></returns>
		public virtual bool LoadRow_Deprecated(IKeyValue parRow)
		{
			return true;
		}
		
		public virtual bool DetailEdit()
		{
			return true;
		}
		#endregion
		
		#region Appearance

		protected virtual bool RefreshTexture()
		{
			return true;
		}
		#endregion
		
		#endregion

		#region Open/Close

		public FlatDataEdit(string parBaseName,RawTable parTable,hcFormViewMode parViewMode)
				:base(parBaseName,parTable,parViewMode)
		{
			// Starts with one pair per row for the re-flow layout.
			this.atExpand = 1;
		}

		public override void Close()
		{
			// Closes the input collection before the base releases the form's own parts.
			this.ndFormInput?.Close();
			this.ndFormInput = null;
			base.Close();
		}
		#endregion
	}
}
