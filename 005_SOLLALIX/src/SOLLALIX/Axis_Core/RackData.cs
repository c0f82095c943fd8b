/*
 * Holds the runtime data tables as LandDataTable entries keyed by name, backed by a SectorTable
 * section of the project XML. Deserialize builds the tables from that section's nodes, and
 * Serialize clears the section and writes every table back. Relations are registered in
 * ndEdgeContent and mark the foreign-key fields both on the runtime table and on its XML node.
 * SetMasterDetail adds the relations first and then hangs each one on its master table's detail
 * sector.
 */
using System;
using System.Linq;
using SOLLALIX.Axis_Data;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Internal;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Xml;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Axis_Core {
	public class RackData : SectorRawTable {
		private const string Name = "RackData";
		internal EdgeSqlLake ndEdgeContent { get; private set; }
		public SectorTable scTable { get; private set; }
		public LandDataTable this[string key] { get { return ValueAs<LandDataTable>(key); } }
		public LandDataTable this[int index] { get { return ValueAs<LandDataTable>(index); } }

		/// <summary>
		/// Relations must be added before details are attached. Each relation attaches to the table
		/// named atTabName1, whose detail sector is created the first time it is needed.
		/// </summary>
		public bool SetMasterDetail(HyperApplication parHyperApp, bool parIgnoreNotExist) {
			bool vrAnswer = false;
			try {
				if (!RelationAdd(parHyperApp.scTable, parHyperApp.scRelation, parIgnoreNotExist)) { return vrAnswer; }
				LandDataTable vrTable;
				foreach (NodeRelation vrDetail in parHyperApp.scRelation.ArrayNode()) {
					vrTable = this[vrDetail.atTabName1];
					if (parIgnoreNotExist && vrTable == null) { continue; }
					if (vrTable.scDetail == null) { vrTable.CreateSectorDetail(parHyperApp); }
					if (!vrTable.scDetail.Add(vrDetail)) { return vrAnswer; }
				}
				vrAnswer = true;
			} catch (Exception vrErr) { AxisMundi.ShowException(vrErr, Name, "SetMasterDetail"); }
			return vrAnswer;
		}

		public LandDataTable[] ArrayNode() { return ArrayOf<LandDataTable>(); }
		public LandDataTable[] ArrayNoDetail() { return ArrayNoDetail<LandDataTable>(); }
		/// <summary>
		/// Keeps only tables whose IsDetail is false.
		/// </summary>
		public T[] ArrayNoDetail<T>() where T : LandDataTable {
			return ArrayOf<T>().Where(U => U.IsDetail == false).ToArray();
		}

		/// <summary>
		/// Looks the table up by its old name and changes only its atName.
		/// </summary>
		public void Rename(string parOldName, string parNewName) { this[parOldName].atName = parNewName; }

		internal void Add(RawTable parTable) { base.Add(parTable); }
		internal LandDataTable Add(LandDataTable parTable) { base.Add(parTable); return parTable; }

		/// <summary>
		/// Names already present are skipped, so calling this again adds only new tables. On a
		/// failure it stops, and tables added before it remain.
		/// </summary>
		public bool Deserialize(HyperApplication parHyperApp) {
			bool vrAnswer = false;
			try {
				foreach (NodeTable vrNode in scTable.ArrayNode()) {
					if (ExistKey(vrNode.atName)) { continue; }
					if (Add(new LandDataTable(vrNode, parHyperApp)) == null) { return vrAnswer; }
				}
				vrAnswer = true;
			} catch (Exception vrErr) { AxisMundi.ShowException(vrErr, Name, "Deserialize"); }
			return vrAnswer;
		}

		/// <summary>
		/// The section is emptied first, so afterwards it holds exactly the current tables.
		/// </summary>
		internal bool Serialize() {
			bool vrAnswer = false;
			try {
				this.scTable.DeleteAll();
				foreach (LandDataTable vrTable in ArrayNode()) { vrTable.ParseXml(this.scTable); }
				vrAnswer = true;
			} catch (Exception vrErr) { AxisMundi.ShowException(vrErr, Name, "Serialize"); }
			return vrAnswer;
		}

		public RawRelation GetRelation(string parTableName1, string parTableName2) {
			return ndEdgeContent.GetRelation(parTableName1, parTableName2);
		}

		/// <summary>
		/// With parIgnoreNotExist, a relation naming a missing table is skipped. The first failing
		/// relation returns false, and earlier relations stay registered.
		/// </summary>
		public bool RelationAdd(SectorTable parScTable, SectorRelation parRelation, bool parIgnoreNotExist) {
			bool vrAnswer = false;
			try {
				foreach (NodeRelation vrRelation in parRelation.ArrayNode()) {
					if (parIgnoreNotExist && (!ExistKey(vrRelation.atTabName1) || !ExistKey(vrRelation.atTabName2))) { continue; }
					if (!RelationAdd(parScTable, vrRelation)) { return vrAnswer; }
				}
				vrAnswer = true;
			} catch (Exception vrErr) {
				AxisMundi.ShowException(vrErr, Name, "RelationAdd");
			}
			return vrAnswer;
		}

		/// <summary>
		/// The edge is registered first, then the foreign-key fields of table 2 in the rack. Those
		/// of its XML node follow, and a table with no XML node counts as success.
		/// </summary>
		public bool RelationAdd(SectorTable parScTable, NodeRelation parRelation) {
			bool vrAnswer = false;
			try {
				if (!ndEdgeContent.AddRelation(parRelation.atTabName1, parRelation.ArrayPKey(), parRelation.atTabName2, parRelation.ArrayFKey())) { return vrAnswer; }

				if (!this[parRelation.atTabName2].scField.FKeyCombo(parRelation)) { return vrAnswer; }
				NodeTable vrNode = parScTable[parRelation.atTabName2];
				if (vrNode != null) { vrAnswer = vrNode.scField.FKeyCombo(parRelation); } else { vrAnswer = true; }
			} catch (Exception vrErr) {
				AxisMundi.ShowException(vrErr, Name, "RelationAdd");
			}
			return vrAnswer;
		}

		/// <summary>
		/// Chains to the parameterless constructor, so ndEdgeContent exists before scTable is set.
		/// </summary>
		public RackData(SectorTable parScTable) : this() { scTable = parScTable; }

		internal RackData() : base("SectorData") {
			ndEdgeContent = new EdgeSqlLake(this);
		}
		/// <summary>
		/// Closes every table before the edge store, then the base.
		/// </summary>
		public override void Close() {
			foreach (LandDataTable vrTable in ArrayNode()) { vrTable.Close(); }
			ndEdgeContent?.Close();
			ndEdgeContent = null;
			base.Close();
		}
	}
}
