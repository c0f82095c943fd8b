/*
 * FlatForm subclass that fixes the view mode to Detail and adds nothing else; FlatForm.atIsDetail
 * tests for this type, so instances report true there whatever their current mode.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Command;
using SOLLALIX.View_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Exception;
using SOLLALIX.View_AppXml;
using SOLLALIX.View_Control;

namespace SOLLALIX.Axis_Flatland
{
	public class VirtualDetailDataGrid : FlatForm
	{	
		#region Attributes

		private const string Name = "VirtualDetailDataGrid";
		#endregion

		#region Nodes
		#endregion
		
		#region Private/Protected
		#endregion
		
		#region Public
		#endregion
		
		#region Open/Close
	
		public VirtualDetailDataGrid(string	parBaseName,RawTable parTable)
					:base(parBaseName,parTable,hcFormViewMode.Detail)
		{
		}
	
		#endregion
	}
}
