/*
 * Ties the new-project dialog to the scene's face table. Its table properties read and write
 * through the scene, so the TableFace is shared with HyperStoneScene. Init renames the face table
 * in the given sector to a fresh name, points the app's first relation at it and stores a new
 * TableFace. ImportImage imports PNG images from the origin into its temp path. AddContent writes
 * one face row and copies the row's new key back onto the face.
 */
using System;
using HyperBook.Common;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_3D;
using SOLLALIX.Model_Const;

namespace HyperStone
{
	internal class StoneImport : CommonImport
	{
		private const string Name = "StoneImport";

		private HyperStoneScene ndScene => axInteract as HyperStoneScene;

		/// <summary>
		/// True once the scene holds a face table, which makes Init return early on a second call.
		/// </summary>
		private bool atInit => ndTableFace != null;
		private string atTableFaceId { get => ndScene.atTableFaceId; set => ndScene.atTableFaceId = value; }

		internal TableFace ndTableFace { get => ndScene.ndTableFace; private set => ndScene.ndTableFace = value; }

		internal TableFile ndTableFile => ndScene.ndSollaLixInteract.ndTableFile;

		internal async System.Threading.Tasks.Task<bool> ImportImage(RawProgressAsync parProgressAsync)
		{
			bool retValue = false;
			try
			{
				var oImportImage = new ImportImage(ndDlgNew);
				// The image import runs only if ImportImage accepts the MIME type, origin and temp
				// path; otherwise false is returned.
				if (oImportImage.Init("image/png", scOrigin.atOrigin, scOrigin.atTmpPath))
				{
					retValue = await oImportImage.ImportImgAsync(parProgressAsync);
				}
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "ImportImage");
			}

			return retValue;
		}

		private bool AddContent(DiceFace parFace, int parSrcFileId, string parPageId, string parContent)
		{
			bool bRetValue = false;

			try
			{
				// A file id of -1 means the file table's current row key is used.
				if (parSrcFileId == -1) parSrcFileId = ndTableFile.atCurrentPKey;

				string sKeyName;
				RowFace oRowFace = ndTableFace.CreateRow();

				oRowFace.atFKeyFile = parSrcFileId;
				oRowFace.atPageId = parPageId;
				oRowFace.atComment = parContent;
				// The text goes into the comment column, and content is left empty.
				oRowFace.atContent = string.Empty;
				sKeyName = ndTableFace.scPrimaryKey.atPKeyName;

				// The face gets the new primary key only when the row saves.
				if (bRetValue = oRowFace.SaveRow()) parFace.SetValue(sKeyName, oRowFace.ValueStr(sKeyName));
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "AddContent");
			}

			return bRetValue;
		}

		public override bool Init(SectorTable parScTable)
		{
			bool bRetValue = false;

			try
			{
				bRetValue = atInit;
				if (bRetValue) return bRetValue;

				// The new table name comes from rcData's sequential key on the hbt_face_{0}
				// pattern and is kept as the scene's table-face id.
				string nodeName = rcData.SequentialKey("hbt_face_{0}");
				atTableFaceId = nodeName;


				NodeTable nodeTable = parScTable.RenameTable(TableFace.c_id, nodeName);
				// The second table of relation 0 is redirected to the renamed table so that the
				// relation follows the rename.
				ndHyperApp.scRelation[0].atTabName2 = nodeTable.atName;

				ndTableFace = new TableFace(nodeTable, ndScene);

				bRetValue = ndTableFace != null;
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "Init");
			}

			return bRetValue;
		}

		internal StoneImport(StoneDlgNew parDlgNew) : base(parDlgNew) { }
	}
}
