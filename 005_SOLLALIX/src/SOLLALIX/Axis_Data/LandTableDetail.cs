/*
 * Builds and caches the detail tables of a data table as LandDataTable entries. ArrayNode fills
 * the list lazily: while the count still equals hcListOrder.Natural it runs LoadDetail, which
 * turns each relation into a detail node through the application table and adds it. When the
 * source table holds more nodes than the list, ArrayNode deletes every entry and rebuilds the
 * list. CreateTable reuses a table already registered in rcData under the node name, or else asks
 * the master table for a new one and registers it, so lookups by name return the same instance.
 */
using SOLLALIX.Axis_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Platform_3D;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_AppXml;
using System;

namespace SOLLALIX.Axis_Data {
	public class LandTableDetail : SectorDetail {
		const string Name = "LandTableDetail";

		public new LandDataTable        this[int index]
			=> base.ValueAs<LandDataTable> (index);
		public new LandDataTable        this[string key]
			=> base.ValueAs<LandDataTable> (key);
		RackData          rcData
			=> (RackData)base.scRawTable;
		HyperApplication   ndHyperApp
			=> (HyperApplication)base.scModelApp;
		new 
		internal LandDataTable[]       ArrayNode() {
			return ArrayNode(false);
		}
		internal LandDataTable[]       ArrayNode(bool parReseting) {
			// Passing true skips the lazy load, so only the rebuild against scTable can run.
			if ((!parReseting) && (base.ndCount == hcListOrder.Natural)) {
				LoadDetail();
			}
			if (base.scTable.ndCount > base.ndCount) {
				base.DeleteAll();
				foreach (NodeTable elemTable in scTable.ArrayOf<NodeTable>()) {
					Add(CreateTable(elemTable));
				}
			}
			return base.ArrayOf<LandDataTable>();
		}
		new 
		public bool                          Add(NodeTable parTable) {
			bool        retValue = false;

			try {
				LandDataTable ndTable = CreateTable(parTable);

				if (ndTable != null) {
					retValue            = base.Add(parTable);
					Add(ndTable);
				}
			}
			catch (Exception fail) {
				AxisMundi.ShowException(fail,Name,nameof(Add));
			}
			return retValue;
		}
		LandDataTable      CreateTable(NodeTable parTable) {
			LandDataTable retValue;

			try {
				retValue     = rcData[parTable.atName];
				if(retValue == null) {
					retValue         = (ndMasterTable as LandDataTable).CreateDetailTable(parTable,ndHyperApp);
					foreach (var elemRelation in FindRelation(parTable.ndRelation.atTabName2)) {
						// The detail collection is created only once the first relation is found,
						// so a table with no relations keeps a null scDetail.
						if (retValue.scDetail == null) {
							retValue.CreateSectorDetail(ndHyperApp);
						}
						retValue.scDetail.Add(elemRelation);
					}
					rcData.Add(retValue);
				}
			}
			catch (Exception fail) {
				retValue = null;
				AxisMundi.ShowException(fail,Name,"Add",parTable.atName);
			}
			return retValue;
		}
		bool LoadDetail() {
			bool retValue = false;

			try {
				foreach (var elemRelation in scRelation.ArrayOf<NodeRelation>()) {
					// Stops at the first detail node that cannot be added and returns false,
					// leaving the nodes added so far in place.
					if (!Add(ndHyperApp.scTable.CreateDetail(rcData, elemRelation))) {
							return retValue;
					}
				}
				retValue = true;
			}
			catch (Exception fail) {
				AxisMundi.ShowException(fail,Name,nameof(LoadDetail));
			}
			return retValue;
		}
		void Add(LandDataTable parTable) {
			base.Add(parTable as RawTable);
		}
		//Constructor
		internal LandTableDetail(LandDataTable   parTable, HyperApplication parHyperApp) : 
				base(parTable, parHyperApp) {
		}
	}
}
