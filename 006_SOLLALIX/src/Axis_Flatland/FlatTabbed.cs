/*
 * Presents a tab strip. Each tab is a border copied from a template node in the render's XML
 * content, and its first inner label holds the title. The tabs sit in the selector grid.
 * FlatElement must run first: it builds the element, finds the selector, scroll area and template,
 * and routes selector clicks to Execute. Selection is kept as an index into the selector, with -1
 * meaning none. Every change of selection restyles the old and new tabs and then runs the base
 * command. An optional close handler can veto a tab's removal before DeleteTab picks the next
 * selection.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.Platform_2D;
using SOLLALIX.Model_Platform;
using SOLLALIX.View_Control;

namespace SOLLALIX.Axis_Flatland
{
	/// <summary>Render "plain" tabbed content</summary>
	public class	FlatTabbed : FlatControlArea
	{
		const string	Name = "FlatTabbed";
		/// <summary>
		/// Index of the selected tab in the selector; -1 means no tab is selected.
		/// </summary>
		public	int		atSelected{ get; private set; }
		public  string  atSelectedText
		{
			get
			{
				string vrstText = string.Empty;
				if (ndSelectedLabel != null) vrstText = ndSelectedLabel.atValue;
				return vrstText;
			}
		}
		public	int		ndCount { get => ndSelector.ndCount; }
		/// <summary>
		/// Highest valid tab index, which is -1 when there are no tabs; SelectTab(bool) uses it to
		/// wrap around.
		/// </summary>
		internal int	ndLast { get => ndCount - 1; }
		public	RawLabel ndSelectedLabel
		{
			get
			{
				RawLabel vrLabel = null;
				// The label is found through the selected tab's border, so this yields null when
				// nothing is selected or the tab has no label.
				if (atSelected > -1) vrLabel = GetLabel( ndSelectedTab.Parse<RawBorder>() );
				return vrLabel;
			}
		}
		protected	RawElement	ndSelectedTab { get => ndSelector[ atSelected ]; }
		protected	SectorNode	scTabElement { get; private set; }
		protected	RawGrid		ndSelector { get; set; }
		ActionEvent		ndTabClose;
		RawXml	ndTabTemplate { get; set; }
		//
		public bool Add( string parId, string parTitle, bool parSelected )
		{
			bool vrOK = false;
			try
			{
				// A new border is parsed from the template XML on each call, so tabs never share
				// an element.
				RawBorder vrBorder = ndRender.Parse<RawBorder>(ndTabTemplate.atNodeContent);
				vrBorder.atName = parId;
				GetLabel(vrBorder).atContent = parTitle;
				// A close button is wired here only after a handler has been registered through
				// the protected TabCloseElement(int, ...).
				if (ndTabClose != null) TabCloseElement( vrBorder, ndTabClose );
				vrOK = Add( vrBorder, parSelected );
			}
			catch (Exception erException) { ShowException( erException, Name, "Add" ); }
			return vrOK;
		}
		//
		public bool Execute( DiceCommand parCommand ) { return SelectTab( -1 ,parCommand ); }
		//
		protected string SelectName()
		{
			string vrstName = string.Empty;
		try
			{
				// With nothing selected, the first tab is selected so that a name can still be
				// returned.
				if (atSelected == -1) SelectTab(0);
				if (ndSelectedTab != null) vrstName = ndSelectedTab.atName;
			}
			catch (Exception erException) { ShowException( erException, Name, "SelectName" ); }
			return vrstName;
		}
		//
		public bool UnSelectTab()
		{ atSelected = -1; return true; }
		//
		public bool SelectTab( bool parShift )
		{
			bool vrOK = false;
			try 
			{
				int vrIndex = atSelected;
				// Shift steps back, otherwise forward, and the index wraps at both ends. With 3
				// tabs and 2 selected, forward gives 3 and then 0; with none selected (-1), shift
				// gives -2 and then ndLast, while forward gives 0.
				if (parShift) vrIndex -= 1; else vrIndex += 1;
				if (vrIndex < 0) vrIndex = ndLast;
				else if (vrIndex > ndLast) vrIndex = 0;
				vrOK = SelectTab( vrIndex, null );
			}
			catch (Exception erException) { ShowException( erException, Name, "SelectTab" ); }
			return vrOK;
		}
		//
	 	public bool SelectTab( int parIndex )
		{ return SelectTab( parIndex, null ); }
		bool SelectTab( int parIndex, DiceCommand parCommand )
		{
			bool vrOK = false;
			try
			{
				// An empty strip counts as success and leaves the selection unchanged.
				if (ndCount == 0) return true;
				if ((parCommand != null))
				{
					RawElement erElement = parCommand.GetElement<RawElement>();
					// A click usually lands on a nested element such as the label. The loop climbs
					// parents until one is a direct child of the selector, or until no parent is
					// left.
					parIndex = ndSelector.ElementIndex(erElement);
					if (parIndex == -1)
					{
						RawElement erParent = erElement.Parent();
						while (parIndex == -1)
						{
							parIndex = ndSelector.ElementIndex(erParent);
							erParent = erParent.Parent();
							if (erParent == null) break;
						}
					}
				}
				// Reselecting the current tab, or a click that matches no tab, is a successful
				// no-op; the base command does not run again.
				if ((atSelected == parIndex) || (parIndex == -1)) return true;
				// The previous tab's style is reset before atSelected moves, because ndSelectedTab
				// reads atSelected.
				if (atSelected > -1)
					ndSelectedTab.SetStyle( ndRender.scTabStyle.Normal( atFlat ) );
				atSelected = parIndex;
				ndSelectedTab.SetStyle( ndRender.scTabStyle.Select( atFlat ) );
				// A selection made by index has no command, so one is built around the tab element
				// for base.Execute.
				if (parCommand == null) parCommand = new DiceCommand(ndSelectedTab);
				vrOK = base.Execute(parCommand);
			}
			catch (Exception erException) { ShowException( erException, Name, "SelectTab" ); }
			return vrOK;
		}
		//
		RawLabel GetLabel( RawBorder parBorder )
		{
			RawLabel vrLabel = null;
			// The title label must be the first child of the grid inside the border; any other
			// layout fails here and yields null.
			try { if (parBorder != null) vrLabel = parBorder.GetContent<RawGrid>()[0].Parse<RawLabel>(); }
			catch (Exception erException)
			{ vrLabel = null; ShowException( erException, Name, "GetLabel" ); }
			return vrLabel;
		}
		//
		bool Add( RawBorder parBorder, bool parSelected )
		{
			bool vrOK = false;
			try
			{
				if (ndSelector.Add( parBorder, 0, ndCount ))
				{
					// The new tab's index is looked up after insertion instead of being assumed
					// from the count.
					if (parSelected) vrOK = SelectTab( ndSelector.ElementIndex( parBorder ) );
					else vrOK = true;
				}
			}
			catch (Exception erException) { ShowException( erException, Name, "Add" ); }
			return vrOK;
		}
		//
		bool TabClose( DiceCommand parCommand )
		{
			bool vrOK = false;
			try
			{
				if (ndTabClose == null) return true;
				vrOK = ndTabClose( parCommand );
				// The handler can set atCancel on the command to keep the tab; otherwise the
				// element carried by the command is removed.
				if (parCommand.atCancel) return true;
				vrOK = DeleteTab( parCommand.GetElement<RawElement>() );
			}
			catch (Exception erException) { ShowException( erException, Name, "TabClose" ); }
			return vrOK;
		}
		//
		public bool DeleteAll() { return ndSelector.RemoveAll( true, false ); }
		//
		bool DeleteTab( RawElement parElement )
		{
			bool vrOK = false;
			try
			{
				// The selected element is captured before removal, because removal shifts the
				// indexes.
				RawElement vrSelected = (atSelected > -1) ? ndSelectedTab : null;
				if (!ndSelector.RemoveByCol( parElement, true )) return vrOK;
				// A selected tab that remains keeps its selection at its new position.
				int vrIndex = (vrSelected != null) ? ndSelector.ElementIndex( vrSelected ) : -1;
				// If the selected tab survived, its new index is used. Otherwise the old index is
				// kept if a tab still occupies it, or else the last one. Example: tabs A,B,C with
				// C selected; deleting C leaves index 2 empty, so B (index 1) is selected.
				if ((vrIndex == -1) && (ndSelector[vrIndex = atSelected] == null)) vrIndex = ndCount - 1;
				// Clearing atSelected stops SelectTab from treating an unchanged index as a no-op,
				// so the style and the base command are applied again.
				atSelected = -1;
				vrOK = SelectTab( vrIndex );
			}
			catch (Exception erException) { ShowException( erException, Name, "DeleteTab" ); }
			return vrOK;
		}
		//
		protected bool TabCloseElement( int parIndex, ActionEvent parActEvent )
		{ return TabCloseElement( ndSelector[parIndex].Parse<RawBorder>(), parActEvent ); }
		//
		bool TabCloseElement( RawBorder parBorder, ActionEvent parActEvent )
		{
			bool vrOK = false;
			try
			{
				foreach (RawElement erElement in parBorder.GetContent<RawGrid>().ArrayNode())
				{
					// The close button is the child whose WPF Tag text is "TabClose".
					if ((erElement.fwElement.Tag != null) && erElement.fwElement.Tag.ToString().Equals("TabClose"))
					{ vrOK = erElement.MouseClick( new ActionEvent( TabClose ) ); break; }
				}
				// The handler is stored only when a close button was found and hooked.
				if (vrOK) ndTabClose = parActEvent;
			}
			catch (Exception erException) { ShowException( erException, Name, "TabCloseElement" ); }
			return vrOK;
		}
		//
		RawXml TabTemplate()
		{
			string vrstTargetType;
			RawXml vrTabTemplate = null;
			try
			{
				// The template is the XML node whose name matches the target type of the first tab
				// style.
				vrstTargetType = ndRender.scTabStyle[0].atTargetTypeName;
				foreach (RawXml erFirstLevel in ndRender.ndContent.ArrayNode())
				{
					// Node names containing a dot are skipped, so only element nodes are matched,
					// not property nodes.
					if (erFirstLevel.atNodeName.IndexOf(".") > -1) continue;
					// The search goes only one level below the top-level nodes.
					if (erFirstLevel.atNodeName.Equals( vrstTargetType ))
						vrTabTemplate = erFirstLevel;
					else
					{
						foreach (RawXml erNode in erFirstLevel.ArrayNode())
						{ if (erNode.atNodeName.Equals( vrstTargetType ))
							{ vrTabTemplate = erNode; break; } }
						if (vrTabTemplate != null) break;
					}
				}
			}
			catch (Exception erException) { vrTabTemplate = null; ShowException(erException, Name, "TabTemplate"); }
			return vrTabTemplate;
		}
		//
		public bool FlatElement( string parKey, string parSelector, string parArea )
		{
			bool vrOK = false;
			object[] vrTabStyleArray = null;
			try
			{
				atSelected = -1;
				ActionEvent erActEvent;
				RawElement vrRawStyle;
				NodeInterface vrInterface = ndRender[parKey];
        // The tab style array is built only when the render has no tab style yet. It is applied to
        // scTabStyle after the element exists.
        if (ndRender.scTabStyle == null) vrTabStyleArray = ndRender.TabStyleArray();
				vrRawStyle = ndRender.ParseInterface<RawElement>( vrInterface, vrTabStyleArray);
				if (!FlatElement(vrRawStyle, vrInterface.atFlatType)) return vrOK;
				// Clicks inside find their tabbed flat by climbing to this element (ParentOfTypeName).
				ndElement.fwElement.Tag = this;
        if (vrTabStyleArray != null) ndRender.scTabStyle.SetStyle( vrTabStyleArray );
				// Every tab operation goes through the selector, so it must be found here before
				// any Add or SelectTab.
				ndSelector = ndElement.FindByName<RawGrid>( parSelector );
				if (!string.IsNullOrWhiteSpace( parSelector ))
					ndControl = ndElement[parSelector];
				if (!string.IsNullOrWhiteSpace( parArea ))
					SetScrollElement( ndElement.FindByName<RawScrollArea>( parArea ) );
				ndTabTemplate = TabTemplate();
				erActEvent = new ActionEvent( Execute );
				// Selector clicks go to Execute, which finds the clicked tab from the command's
				// element instead of from an index.
				vrOK = ndSelector.MouseClick( erActEvent, erActEvent );
			}
			catch (Exception erException) { ShowException( erException, Name, "FlatElement", parKey ); }
			return vrOK;
		}
		//
		public FlatTabbed( DiceRender parRender ) : base( parRender )
		{ scTabElement = new SectorNode(); }
		public override void Close()
		{
		// Collections and the template are released before base.Close, and each field is nulled so
		// that a second Close does nothing.
		scTabElement?.Close(); scTabElement = null;
			ndSelector?.Close(); ndSelector = null;
			ndTabTemplate?.Close(); ndTabTemplate = null;
			base.Close();
		}
	} //FlatTabbed
} //SOLLALIX.Axis_Flatland
