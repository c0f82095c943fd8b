/*
 * Typed view of the scene table: the indexer returns each base row as a RowScene, and Create makes
 * a new row from the table's fields with the given scene id.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;

namespace HyperCube.Scene
{
	internal class LandTableScene : LandDataTable
	{
		private const string Name = "LandTableScene";
		public new RowScene this[int index]
		{
			get { return ParseRow(base[index]); }
		}
		internal RowScene Create(string parId)
		{
			var lo_row = scRow.Create<RowScene>(scField);
			lo_row.atId = parId;
			return lo_row;
		}
		private RowScene ParseRow(RawRow parRow)
		{
			return new RowScene(parRow);
		}
		public LandTableScene(NodeTable parTable) : base(parTable)
		{
		}
	}
}
