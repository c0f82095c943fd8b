/*
 * Drives a status bar: a caption text span plus a progress element whose width shows the fraction
 * done. Init must supply both before use. The StateMsg calls update them directly. When that
 * throws InvalidOperationException, they fall back to the Async methods. These send the caption,
 * or Cur/Max values, in a DiceCommand through GearAction.CommandSend, to ShowCaption and
 * ProgressBar. The progress fraction is computed the same way on both paths.
 */
using System;
using System.Windows;
using SOLLALIX.Platform_2D;
using SOLLALIX.Model_Command;
using SOLLALIX.View_Action;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Markup_WPF;
using SOLLALIX.View_Core;
using SOLLALIX.View_Control;
using SOLLALIX.Model_Platform;

namespace SOLLALIX.View_Task
{
	/// <summary>Status Bar shows a caption ( "Done" / "Operation failed" / ... )
	///		 with an optional Progress Bar. </summary>
	public class	RawStateMessage
	{
		const string	Name = "RawStateMessage";
		RawElement		ndProgress{ get; set; }	// Progress Bar
		RawTextSpan		ndCaption{ get; set; }		// Caption message
		DiceRender		ndRender { get; set; }		// XML Resource
		// Removes the last shown message.
		public	bool Clear() { return StateMsg("", 0, 0); }
		//
		public	bool StateOK( string parCaption ) { return StateMsg(parCaption + " ... OK"); }
		//
		public	bool StateMsg( string parCaption, double parCurrent, double parMax )
		{ return StateMsg(parCaption) ? StateProgress( parCurrent, parMax ) : false; }
		//
		public	bool StateMsg( string parCaption )
		{
			bool vrOK = false;
			try
			{
				ndCaption.atText = parCaption;
				// Whitespace-only captions are hidden but still stored.
				ndCaption.atVisible = ! string.IsNullOrWhiteSpace(ndCaption.atText);
				ndCaption.RefreshMeasure();
				vrOK = ndCaption.Refresh();
			}
			catch (NullReferenceException) { ; }
			catch (InvalidOperationException)
			{ vrOK = AsyncCaption( parCaption ); }
			catch (Exception erException)
			{ GearViewCore.ShowException( erException, Name, "StateMsg" ); }
			return vrOK;
		}
		// Sets the Progress Bar width to the given fraction of the RawElement length
		bool StateProgress( double parCurrent, double parMax )
		{
			bool vrOK = false;
			double vrWidth = 0;
			try
			{
				// Example: current 30 and maximum 120 give a fraction of 0.25, so the width is a
				// quarter of atMaxWidth. A maximum of 0 or below gives 0 and hides the bar.
				if (parMax > 0) vrWidth = (parCurrent / parMax);
				ndProgress.atVisible = vrWidth > 0;
				ndProgress.atWidth = ndProgress.atMaxWidth * vrWidth;
				if (ndProgress.atVisible)
					ndCaption.RefreshMeasure();
				vrOK = true;
			}
			catch (InvalidOperationException) { vrOK = AsyncState( parCurrent, parMax ); }
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "StateProgress" ); }
			return vrOK;
		}
		/// <summary> Shows a Message, with Progress if Max is greater than 0.
		/// Expects to be invoked from another Thread. </summary>
		/// <returns> Message successfully executed. </returns>
		public	bool AsyncState( string parCaption, double parCurrent, double parMax )
		{
			bool vrOK = false;
			// Progress is sent only when sending the caption succeeded.
			if (AsyncCaption( parCaption )) vrOK = AsyncProgress( parCurrent, parMax );
			return vrOK;
		}
		/// <summary> Shows a Message only. Expects to be invoked from another Thread. </summary>
		/// <returns> Message successfully executed. </returns>
		public	bool AsyncState( string parCaption )
		{ return AsyncCaption( parCaption ); }
		/// <summary> Progress Bar only. Expects to be invoked from another Thread. </summary>
		/// <returns> Progress successfully executed. </returns>
		public bool AsyncState( double parCurrent, double parMax )
		{ return AsyncProgress( parCurrent, parMax ); }
		//
		bool AsyncCaption( string parCaption )
		{
			bool vrOK = false;
			try
			{
				// The caption travels as the command's action text, which ShowCaption reads back
				// from atAction.
				DiceCommand erCommand = new DiceCommand( parCaption );
				GearAction.CommandSend( new ActionEvent( ShowCaption ), erCommand );
				vrOK = true;
			} //try
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "AsyncCaption" ); }
			return vrOK;
		}
		//
		bool AsyncProgress( double parCurrent, double parMax )
		{
			bool vrOK = false;
			try
			{
				DiceCommand erCommand = new DiceCommand( "" );
				// Cur and Max are stored as named values that ProgressBar reads back with
				// ValueDbl.
				erCommand.SetValue("Cur", parCurrent);
				erCommand.SetValue("Max", parMax);
				GearAction.CommandSend( new ActionEvent( ProgressBar ), erCommand );
				vrOK = true;
			} //try
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "AsyncProgress" ); }
			return vrOK;
		}
		//
		bool ShowCaption( DiceCommand parCommand )
		{
			bool vrOK = false;
			try
			{
				string vrCaption = parCommand.atAction;
				ndCaption.atVisible = vrCaption.Length > 0;
				ndCaption.atText = vrCaption;
				vrOK = true;
			}
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "ShowCaption" ); }
			return vrOK;
		}
		//
		bool ProgressBar( DiceCommand parCommand )
		{
			bool vrOK = false;
			try
			{
				double vrMax = parCommand.ValueDbl("Max");
				// A negative maximum is treated as 0, which hides the bar.
				if (vrMax < 0) vrMax = 0;
				double vrWidth = 0;
				if (vrMax > 0) vrWidth = parCommand.ValueDbl("Cur") / vrMax;
				ndProgress.atVisible = vrWidth > 0;
				ndProgress.atWidth = ndProgress.atMaxWidth * vrWidth;
				vrOK = true;
			}
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "ProgressBar" ); }
			return vrOK;
		}
		//
		public	bool SetToGrid( RawGrid parGrid )
		{
			bool vrOK = false;
			try
			{
				if (ndCaption != null) vrOK = parGrid.Add( ndCaption );
				// The result reflects only the last element added.
				if (ndProgress != null) vrOK = parGrid.Add( ndProgress );
			}
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "SetToGrid" ); }
			return vrOK;
		}
		//
		public bool Init( RawElement parProgress, RawTextSpan parCaption )
		{ return Init( parProgress ) ? Init( parCaption ) : false; }
		public bool Init( RawElement parProgress )
		{
			bool vrOK = false;
			try
			{
				ndProgress = parProgress;
				// The progress bar starts hidden with zero width, so nothing shows until a
				// positive fraction arrives.
				ndProgress.atWidth = 0;
				ndProgress.atVisible = false;
				vrOK = true;
			}
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "Init" ); }
			return vrOK;
		}
		//
		public bool Init( RawTextSpan parCaption )
		{
			bool vrOK = false;
			try
			{
				ndCaption = parCaption;
				// The caption starts empty and hidden.
				ndCaption.atText = null;
				ndCaption.atVisible = false;
				vrOK = true;
			}
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "Init" ); }
			return vrOK;
		}
		//
		public bool Init( string parScreen, string parSubTitleStyle, string parProgressStyle )
		{
			bool vrOK = false;
			try
			{
				// Both spans are named after the screen with a "_subtitle" or "_progress" suffix,
				// and each gets its own style.
				XamlSpan vrSubTitle = new XamlSpan( parScreen + "_subtitle" ){ atStyle = parSubTitleStyle };
				XamlSpan vrProgress = new XamlSpan( parScreen + "_progress" ){ atStyle = parProgressStyle };
				// The progress span is passed first, to match the (progress, caption) order of
				// Init.
				vrOK = Init( ndRender.ParseXaml<RawTextSpan>( vrProgress ),
						     ndRender.ParseXaml<RawTextSpan>( vrSubTitle ) );
			}
			catch (Exception erException) { GearViewCore.ShowException( erException, Name, "Init" ); }
			return vrOK;
		}
		//
		public RawStateMessage( DiceRender parRender ) { ndRender = parRender; }
		/// <summary>
		/// Only the references are dropped; the elements stay in whatever grid SetToGrid placed
		/// them.
		/// </summary>
		public void Close() { ndProgress = null; ndCaption = null; ndRender = null; }
	} //RawStateMessage
} //SOLLALIX.View_Task
