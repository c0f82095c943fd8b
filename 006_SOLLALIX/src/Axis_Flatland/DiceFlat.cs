/*
 * Base node for a screen area bound to a parsed markup element. It holds the element, an optional
 * grid view of it, and parent/current links that chain nested flats together. Commands reach
 * Execute, which looks up the action name in a command sector filled by InitAction and runs the
 * matching synchronous or async delegate, or else the default action. KeyDown, SetFlat and Resize
 * dispatch through GearReflection by method name and turn the outcome into a bool. Each method
 * catches its errors and passes them to ShowException, so callers get false or null rather than an
 * exception; FlatElement must run before anything that reads ndElement.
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
using SOLLALIX.View_Action;
using SOLLALIX.View_AppXml;
using SOLLALIX.View_Control;
using SOLLALIX.View_Task;
using SOLLALIX.View_Core;

namespace SOLLALIX.Axis_Flatland
{

	public class DiceFlat
	{
	
		#region Attributes

		private const string Name = "DiceFlat";

		/// <summary>
		/// Reads and writes the name on ndElement, so it throws NullReferenceException before
		/// FlatElement has set an element or after Close.
		/// </summary>
		public string atName
		{
			get { return this.ndElement.atName; }
			set { this.ndElement.atName = value; }
		}

		/// <summary>
		/// Kind of flat passed to FlatElement; it is only stored here.
		/// </summary>
		protected sollalix_Flat atFlat { get; set; }

		/// <summary>
		/// The base returns null, which makes ActProgressAsync report success without doing
		/// anything; an override that returns a message makes ActProgressAsync update that message.
		/// </summary>
		protected virtual RawStateMessage ndStateMessage => null;

		#endregion
		

		#region Nodes

		/// <summary>
		/// Parent and current child are kept in step by SetCurrentFlat and the child constructor:
		/// the child's ndParent points back at the flat whose ndCurrent it is.
		/// </summary>
		public DiceFlat ndParent { get; private set; }

		public DiceFlat ndCurrent { get; private set; }

		public DiceRender ndRender { get; protected set; }

		/// <summary>
		/// Casts the render's root, so it throws InvalidCastException if the root is not a
		/// LandApplication and NullReferenceException while ndRender is null.
		/// </summary>
		public LandApplication ndLandApp => (LandApplication)this.ndRender.ndRoot;

		public RawElement ndElement { get; set; }

		/// <summary>
		/// Typed grid view of ndElement, set by the markup FlatElement overload only when the
		/// parsed element is a grid.
		/// </summary>
		protected RawGrid ndGrid { get; set; }

		protected SectorDCommand scDCommand { get; private set; }

		protected ActionEvent ndActionCmd { get; set; }

		private ActionEvent ndClickLeft { get; set; }

		private ActionEvent ndClickRight { get; set; }

		#endregion


		#region Async

		/// <summary>
		/// Completion callback handed to RawProgressAsync; the base has nothing to finish and
		/// reports success.
		/// </summary>
		protected virtual bool ActProgressComplete(AsyncCommand parCommand)
		{
			return true;
		}

		/// <summary>
		/// Progress callback: a Completed state clears the message, and any other state pushes the
		/// text, current value and maximum (for example 30 of 120); the message's own result is
		/// returned.
		/// </summary>
		protected virtual bool ActProgressAsync(AsyncCommand parCommand)
		{
			bool tpRet = false;
			RawStateMessage tpMsg = this.ndStateMessage;
			if ( tpMsg==null )
			{
				return true;
			}
			if ( parCommand.atStateAsync==sollalix_StateAsync.Completed )
			{
				tpRet = tpMsg.Clear();
			}	
			else
			{
				tpRet = tpMsg.AsyncState(parCommand.atMessageAsync,parCommand.atValueAsync,parCommand.atValueMaxAsync);
			}
			return tpRet;
		}

		/// <summary>
		/// Registers both callbacks with the progress helper and reports success only if the
		/// command now holds a progress object; a command that is not an AsyncCommand makes the
		/// cast throw, which is reported, and false is returned.
		/// </summary>
		protected bool CreateProgressAsync(ActionEventAsync parActAsync,DiceCommand parCommand)
		{
			bool tpRet = false;
			try
			{
				RawProgressAsync.CreateProgressAsync(parActAsync,parCommand,ActProgressAsync,ActProgressComplete);
				tpRet = ((AsyncCommand)parCommand).ndProgressAsync!=null;
			}
			catch ( Exception err )
			{
				this.ShowException(err,Name,"CreateProgressAsync");
			}
			return tpRet;
		}
		
		#endregion
		

		#region Action

		public virtual bool KeyDown(DiceCommand parCommand)
		{
			bool tpExecuted = false;
			try
			{
				// InvokeAction gets the DiceFlat type, this instance and the method name.
				// ActionTrue is the only success, NotFound becomes an Error_Object_Found that the
				// catch below reports, and every other outcome yields false.
				switch ( GearReflection.InvokeAction(typeof(DiceFlat),this,"KeyDown",parCommand) )
				{
					case sollalix_InvokeAction.ActionTrue 	     : tpExecuted = true; break;
					case sollalix_InvokeAction.NotFound : throw new Error_Object_Found("Action","KeyDown"); 
					case sollalix_InvokeAction.NotExecuted    : break;
					default 								 : tpExecuted = false; break; 
				}
			}
			catch ( Exception err)
			{
				this.ShowException(err,Name,"KeyDown");
			}
			return tpExecuted;
		}

		/// <summary>
		/// comando geral presente a todos Dice's de desktops que definem Ambiente (Flat)
		/// </summary>
		/// <param name="parCommand"></param>
		/// <returns></returns>
		public bool DesktopCommand(DiceCommand parCommand)
		{
			return true;
		}

		public bool SetFlat(DiceFlat parFlat)
		{	
			bool tpSet = false;
			try
			{
				switch ( GearReflection.InvokeAction(typeof(DiceFlat),this,"SetFlat",parFlat) )
				{	
					case sollalix_InvokeAction.ActionTrue 	     : tpSet = true; break;
					case sollalix_InvokeAction.NotFound : throw new Error_Object_Found("Action","SetFlat"); 
					case sollalix_InvokeAction.NotExecuted    : break;
					default 								 : tpSet = false; break; 
				}
			}
			catch ( Exception err)
			{
				this.ShowException(err,Name,"SetFlat");
			}
			return tpSet;
		}

		/// <summary>
		/// Subtracts the offset from the element's max width and leaves an unbounded width
		/// unbounded: 800 with offset 20 gives 780, while infinity stays infinity.
		/// </summary>
		public double MaxWidth(double parOffSet)
		{	
			double tpRet = this.ndElement.atMaxWidth;
			if ( !double.IsInfinity(tpRet) )
			{
				tpRet = this.ndElement.atMaxWidth - parOffSet;
			}
			return tpRet;
		}
		
		/// <summary>
		/// Same rule as MaxWidth, applied to the max height.
		/// </summary>
		public double MaxHeight(double parOffSet)
		{	
			double tpRet = this.ndElement.atMaxHeight;
			if ( !double.IsInfinity(tpRet) )
			{
				tpRet = this.ndElement.atMaxHeight - parOffSet;
			}
			return tpRet;
		}
		
		/// <summary>
		/// Unlinks the old current child from this parent before linking the new one, so only the
		/// current child points back here; passing null just clears the current child.
		/// </summary>
		protected bool SetCurrentFlat(DiceFlat parFlat)
		{
			if ( this.ndCurrent!=null )
			{
				this.ndCurrent.ndParent = null;
			}
			this.ndCurrent  = parFlat;
			if ( parFlat!=null )
			{
				parFlat.ndParent = this;
			}
			return true;
		}

		/// <summary>
		/// Returns the current child's table only when that child is a FlatData, otherwise null; if
		/// the table is not a T the cast throws InvalidCastException.
		/// </summary>
		public T CurrentTable<T>() where T : RawTable
		{
			T tpTable = null;			
			if ( this.ndCurrent is FlatData tpData )
			{
				tpTable = (T)tpData.ndRawTable;				
			}
			return tpTable;
		}

		public virtual bool Resize(ResizeCommand parCommand)
		{	
			bool tpResized = false;
			try
			{
				// A plain DiceFlat skips reflection and sizes the element straight to the
				// command's max width and height.
				if ( this.GetType().Equals(typeof(DiceFlat)) )
				{
					return this.SizeMax(parCommand);
				}				
				switch ( GearReflection.InvokeAction(typeof(DiceFlat),this,"Resize",parCommand) )
				{
					case sollalix_InvokeAction.ActionTrue 	     : tpResized = true; break;
					// ActionFalse falls back to the same max sizing used for a plain DiceFlat.
					case sollalix_InvokeAction.ActionFalse   : tpResized = this.SizeMax(parCommand); break;
					case sollalix_InvokeAction.NotFound : throw new Error_Object_Found("Action","Resize"); 					
					case sollalix_InvokeAction.NotExecuted    : break;
					default 								 : tpResized = false; break; 
				}
			}
			catch ( Exception err)
			{
				this.ShowException(err,Name,"Resize");
			}
			return tpResized;
		}
		
		private bool SizeMax(ResizeCommand parCommand)
		{
			return this.ndElement.SizeMax(parCommand.atMaxWidth,parCommand.atMaxHeight);
		}

		/// <summary>
		/// Executa ações da classe através de reflection ou ação padrão do diceFlat (event default)
		/// </summary>
		/// <param name="parCommand"></param>
		/// <returns></returns>
		public bool Execute(DiceCommand parCommand)
		{
			bool tpExecuted = false;
			object tpObject = null;
			try 
			{
				if ( this.scDCommand!=null )
				{	
					// The sector maps action names to delegates and stays null until InitAction
					// runs; until then every command goes to the default action.
					tpObject = this.scDCommand.Value(parCommand.atAction);
				}
				if ( tpObject!=null )
				{
					if ( tpObject is ActionEventAsync tpActAsync )
					{
						// Async delegates need an AsyncCommand; any other command makes this cast
						// throw, the catch reports it and Execute returns false.
						tpExecuted = this.ExecuteAsync(tpActAsync,(AsyncCommand)parCommand);
					}
					else
					{
						tpExecuted = ((ActionEvent)tpObject)(parCommand);
					}	
				}
				else
				{
					// With no mapped action, the default delegate from InitAction runs, or false
					// is returned when there is none.
					tpExecuted = this.ExecDefaultAction(parCommand);
				}
			}
			catch ( Exception err)
			{
				this.ShowException(err,Name,"Execute");
			}
			return tpExecuted;
		}

		protected bool ExecuteAsync(ActionEventAsync parActAsync, AsyncCommand parCommand,ActionAsyncComm parActProgress,double parMaxValue)
		{			
			bool tpRet = false;
			try
			{
				// Creates the progress object and runs its task with the given progress callback
				// and maximum, returning the task's result.
				tpRet = RawProgressAsync.CreateProgressAsync(parActAsync,parCommand).ProgressTask(parActProgress,parMaxValue);				
			}
			catch ( Exception err )
			{
				this.ShowException(err,Name,"ExecuteAsync");
			}
			return tpRet;
		}
		
		protected virtual bool ExecuteAsync(ActionEventAsync parActionAsync, AsyncCommand parCommand)
		{
			bool tpRet = false;
			try
			{
				// Only creates the progress object, so true means no exception was thrown, not
				// that the async work has finished.
				RawProgressAsync.CreateProgressAsync(parActionAsync,parCommand);
				tpRet = true;
			}
			catch ( Exception err )
			{
				this.ShowException(err,Name,"ExecuteAsync");
			}
			return tpRet;
		}
		
		protected bool ExecDefaultAction(DiceCommand parCommand)
		{
			bool tpRet = false;
			if ( this.ndActionCmd!=null )
			{
				tpRet = this.ndActionCmd(parCommand);
			}
			return tpRet;
		}

		/// <summary>
		/// roteia o click do mouse para duas ações de retorno:
		/// uma ação pra o botao esquerdo(left) e uma ação para o
		/// botao direito(right)
		/// </summary>
		/// <param name="parLeft"></param>
		/// <param name="parRight"></param>
		/// <returns></returns>
		protected bool RouteClick(bool parLeft,bool parRight)
		{
			// Both buttons are routed to Execute, so the action is resolved from the command's
			// action name.
			return this.ndElement.MouseClick(new ActionEvent(Execute),new ActionEvent(Execute));
		}

		protected bool RouteClick(string parActLeft,string parActRight)
		{
			bool tpRet = false;
			try
			{
				// A name of zero length keeps whatever handler that button already had.
				if ( GearAux.Length(parActLeft)>0 )
				{
					this.ndClickLeft = GearAction.CreateActionEvent(parActLeft,this);
				}
				if ( GearAux.Length(parActRight)>0 )
				{
					this.ndClickRight = GearAction.CreateActionEvent(parActRight,this);
				}
				// The element calls LeftClick and RightClick, which forward to the handlers built
				// above.
				return this.ndElement.MouseClick(new ActionEvent(this.LeftClick),new ActionEvent(this.RightClick));;
			}
			catch ( Exception err )
			{
				this.ShowException(err,Name,"RouteClick",$"{parActLeft}, {parActRight}");
			}
			return tpRet;
		}

		protected bool MouseClick(ActionEvent parActLeft,ActionEvent parActRight)
		{
			return this.ndElement.MouseClick(parActLeft,parActRight);
		}

		/// <summary>
		/// LeftClick and RightClick return false when RouteClick set no handler for that button.
		/// </summary>
		public bool LeftClick(DiceCommand parCommand)
		{
			bool tpRet = false;
			if ( this.ndClickLeft!=null )
			{
				tpRet = this.ndClickLeft(parCommand);
			}
			return tpRet;
		}

		public bool RightClick(DiceCommand parCommand)
		{
			bool tpRet = false;
			if ( this.ndClickRight!=null )
			{
				tpRet = this.ndClickRight(parCommand);
			}
			return tpRet;
		}

		#endregion
		


		#region Flat

		/// <summary>
		/// carrega flat a partir do render (componente de
		/// gerenciamento de signals e recursos de interfaces)
		/// </summary>
		/// <param name="parKey"></param>
		/// <param name="parFlat"></param>
		/// <returns></returns>
		public bool FlatElement(string parKey,sollalix_Flat parFlat)
		{
			// Fetches the markup stored under the key in the render and parses it through the
			// overload below; only exceptions from parsing are caught, not those from the lookup
			// here.
			return this.FlatElement(ndRender[parKey].GetXaml<RawMarkup>(),parFlat);
		}
		
		/// <summary>
		/// carrega flat a partir de marcação rendererada (compilada)
		/// </summary>
		/// <param name="parGrid"></param>
		/// <param name="parFlat"></param>
		/// <returns></returns>
		public bool FlatElement(RawMarkup parGrid,sollalix_Flat parFlat)
		{
			bool tpSet = false;
			try
			{
				// Parses the markup into a live element; for a grid, a typed RawGrid view is also
				// kept in ndGrid, otherwise ndGrid keeps its previous value.
				this.ndElement = ndRender.Parse(parGrid);
				if ( this.ndElement.atType==sollalix_MarkupTag.Grid )
				{
					this.ndGrid= this.ndElement.Parse<RawGrid>();
				}
				this.atFlat = parFlat;
				tpSet = this.ndElement!=null;
			}
			catch ( Exception err )
			{
				this.ShowException(err,Name,"FlatElement");
			}
			return tpSet;			
		}
		
		/// <summary>
		/// carrega flat partir de um elemento
		/// </summary>
		/// <param name="parGrid"></param>
		/// <param name="parFlat"></param>
		/// <returns></returns>
		public bool FlatElement(RawElement parElement,sollalix_Flat parFlat)
		{
			bool tpSet = false;
			try
			{
				// Adopts an already parsed element and leaves ndGrid untouched.
				this.ndElement = parElement;
				this.atFlat = parFlat;
				tpSet = this.ndElement!=null;
			}
			catch ( Exception err )
			{
				this.ShowException(err,Name,"FlatElement");
			}
			return tpSet;			
		}
		
		#region Exception

		/// <summary>
		/// Forwards with empty extra info, so overriding the four-argument overload also changes
		/// these calls unless this one is overridden too.
		/// </summary>
		public virtual void ShowException(Exception parErr,string parClass,string parMethod = "")
		{
			ShowException(parErr,parClass,parMethod,"");
		}
		
		public virtual void ShowException(Exception parErr,string parClass,string parMethod,string parExtraInfo)
		{
			GearViewCore.ShowException(parErr,parClass,parMethod,parExtraInfo);
		}
		
		#endregion
		
		#endregion
		

		#region Nodes

		/// <summary>
		/// Builds a new command sector from the target's ActionEvent members. Only if that load
		/// succeeds are its ActionEventAsync members added and the default action set; on failure
		/// the new sector stays in place and false is returned.
		/// </summary>
		public bool InitAction(object parTarget,ActionEvent parActDefault)
		{
			bool tpRet = false;
			this.scDCommand = new SectorDCommand();
			if ( GearAction.LoadDCommand<ActionEvent>(this.scDCommand,parTarget) )
			{	
				GearAction.LoadDCommand<ActionEventAsync>(this.scDCommand,parTarget);
				this.ndActionCmd = parActDefault;				
				tpRet = true;
			}
			return tpRet;
		}

		/// <summary>
		/// cria root dice
		/// </summary>
		/// <param name="parRender"></param>
		public DiceFlat(DiceRender parRender)
		{
			this.ndRender = parRender;
		}

		/// <summary>
		/// cria filho do dice
		/// </summary>
		/// <param name="parFlat"></param>
		internal DiceFlat(DiceFlat parFlat)
		{
			// Makes this child its parent's current flat; unlike SetCurrentFlat it does not unlink
			// a previous current child, and ndRender is not assigned here.
			this.ndParent = parFlat;
			this.ndParent.ndCurrent = this;
		}

		#endregion
		

		#region Private/protected
		
		protected void CloseElement()
		{
			// Closes the element if there is one and drops the reference, so later reads see null.
			this.ndElement?.Close();
			this.ndElement = null;
		}

		#endregion
		

		#region Open/Close

		internal DiceFlat()
		{			
		}

		public virtual void Close()
		{
			// Releases the owned element, command sector and grid and clears every link; parent
			// and child flats are only unlinked, not closed.
			this.CloseElement();
			this.scDCommand?.Close();
			this.scDCommand = null;
			this.ndActionCmd = null;
			this.ndParent = null;
			this.ndCurrent = null;
			this.ndRender = null;
			this.ndGrid?.Close();
			this.ndGrid = null;
			this.ndClickLeft = null;
			this.ndClickRight = null;
		}

		#endregion
		
	}
}
