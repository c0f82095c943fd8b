/*
 * Form subclass that adds no behavior of its own: it only forwards the base name, table and view
 * mode to the FlatForm constructor, so it lays out, executes and closes exactly as FlatForm does.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Exception;
using SOLLALIX.View_AppXml;
using SOLLALIX.View_Control;

namespace SOLLALIX.Axis_Flatland
{
	public class VirtualDataGrid : FlatForm
	{	
		#region Attributes

		private const string Name = "VirtualDataGrid";
		#endregion

		#region Nodes
		#endregion
		
		#region Private/Protected
		#endregion
		
		#region Public
		#endregion
		
		#region Open/Close
	
		public VirtualDataGrid(string parBaseName,RawTable parTable,View_Const.hcFormViewMode parViewMode)
					:base(parBaseName,parTable,parViewMode)
		{
		}
		#endregion
	}
}
