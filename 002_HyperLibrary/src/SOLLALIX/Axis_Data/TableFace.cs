/*
 * Data table of faces that wraps raw rows as RowFace and links rows to the scene rack's faces by
 * the pk_face value. Each row belongs to a file row through fk_file. FilterByFile selects one
 * file's rows with the FKeyWhere condition. ArrayImage builds an image path for each of those
 * rows, and PackImage writes their images into the project zip and records each entry's zip path.
 * The scene, rack and screen are all reached through the scene given to the constructor.
 */
using System;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_3D;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using HyperBook.Common;

namespace SOLLALIX.Axis_Data
{
	public class TableFace : LandDataTable
	{
		private const string Name = "TableFace";

		internal const string c_id = "hbt_face";

		/// <summary>
		/// Each call wraps the base row in a new RowFace.
		/// </summary>
		public RowFace this[int index] { get { return ParseRow(base[index]); } }

		internal InteractWorkScene ndHyperScene { get; private set; }

		RackFace rcFace => ndHyperScene.rcFace;

		LandScreen ndScreen => ndHyperScene.ndScreen;

		internal FaceEdit ndDiceEdit => base.CreateOrGetEdit<FaceEdit>();

		internal FaceGrid ndDiceGrid => base.CreateOrGetDataGrid<FaceGrid>();

		internal FacePrompt ndDicePrompt => base.CreateOrGetPrompt<FacePrompt>();

		public RawRelation GetRelation() { return scRoot.scRelation.RelationByTable(TableFile.c_id, c_id); }

		public DiceFace FindFace(string parPKey)
		{
			DiceFace oRetValue;

			try
			{
				// On failure the exception is shown and null is returned.
				oRetValue = rcFace.FindByKey<DiceFace>(RowFace.c_pk_face, parPKey);
			}
			catch (Exception oExcept)
			{
				oRetValue = null;
				ndScreen.ShowException(oExcept, Name, "FindFace");
			}

			return oRetValue;
		}

		internal RowFace FindRow(DiceFace parFace)
		{
			RowFace oRetValue;

			try
			{
				// The row is found by the face's pk_face value.
				RawRow oTemp = scRow.GetByPKey(parFace.ValueStr(RowFace.c_pk_face));

				oRetValue = ParseRow(oTemp);
			}
			catch (Exception oExcept)
			{
				oRetValue = null;
				ndScreen.ShowException(oExcept, Name, "FindRow");
			}

			return oRetValue;
		}

		internal string[] ArrayImage(hcProject parProject, RowFile parFile)
		{
			// iIndex starts at -1 and is pre-incremented, so the first row fills slot 0, and the
			// array holds exactly one path per filtered row.
			int iIndex = -1;
			string[] aoRetValue;

			try
			{
				RowFace[] aoRowFaces = FilterByFile(parFile);

				aoRetValue = new string[aoRowFaces.Length];

				foreach (RowFace oRowFace in aoRowFaces)
				{
					string sFolderPath;
					string sFileName;

					// Pack projects and any kind other than Session use zip paths. In a Session,
					// image_map rows use the file's folder with the page id as the file name,
					// while other texture types fall back to zip paths.
					if (parProject == hcProject.Pack)
					{
						sFolderPath = parFile.atZipPath;
						sFileName = oRowFace.atZipPath;
					}
					else if (parProject == hcProject.Session)
					{
						switch (parFile.atFaceType)
						{
							case sollalix_Texture.image_map:
								sFolderPath = parFile.atFilePath;
								sFileName = oRowFace.atPageId;
								break;

							case sollalix_Texture.image_diffuse:
							default:
								sFolderPath = parFile.atZipPath;
								sFileName = oRowFace.atZipPath;
								break;
						}
					}
					else
					{
						sFolderPath = parFile.atZipPath;
						sFileName = oRowFace.atZipPath;
					}

					aoRetValue[++iIndex] = GearPath.Combine(sFolderPath, sFileName);
				}
			}
			catch (Exception oExcept)
			{
				aoRetValue = null;
				ndScreen.ShowException(oExcept, Name, "ArrayImage");
			}

			return aoRetValue;
		}

		internal bool PackImage(hcProject parProject, RackFace parRcFace, ZipFileProject parFileProject, RowFile parFile)
		{
			bool bRetValue = false;

			try
			{
				RowFace[] aoRowFaces = FilterByFile(parFile);

				foreach (RowFace oRowFace in aoRowFaces)
				{
					switch (parFile.atFaceType)
					{
						case sollalix_Texture.image_map:
							// In a Session, image_map rows are skipped, which matches ArrayImage
							// reading them from atFilePath.
							if (parProject == hcProject.Session) continue;

							var sExtension = GearPath.FileExtension(oRowFace.atPageId);
							// The entry name follows the file_{0} pattern and keeps the page id's
							// extension.
							oRowFace.atZipPath = parFileProject.SequentialFile("file_{0}" + sExtension);

							// The zip entry name joins the two zip paths by plain concatenation,
							// while the source path on disk uses GearPath.Combine.
							parFileProject.AddFile(parFile.atZipPath + oRowFace.atZipPath, GearPath.Combine(parFile.atFilePath, oRowFace.atPageId));
							break;

						case sollalix_Texture.image_diffuse:
							oRowFace.atZipPath = parFileProject.SequentialContent("image_{0}.png");

							// The texture comes from the rack face at the row's index, and the
							// entry name follows the image_{0}.png pattern.
							parFileProject.Add(parFile.atZipPath + oRowFace.atZipPath, parRcFace[oRowFace.atRowIndex].FaceTexture());
							break;

						default:
							break;
					}
				}

				// True once the loop ends, even when rows were skipped or hit the default case.
				bRetValue = true;
			}
			catch (Exception oExcept)
			{
				ndScreen.ShowException(oExcept, Name, "PackImage");
			}

			return bRetValue;
		}

		private RowFace[] FilterByFile(RowFile parFile) { return ndViewerFull.ArrayNode<RowFace>(FKeyWhere(parFile.atPKey)); }

		/// <summary>
		/// For example, file key 7 gives the condition "fk_file = 7".
		/// </summary>
		internal static string FKeyWhere(int parPKFile) { return string.Format("{0} = {1}", RowFace.c_fk_file, parPKFile); }

		internal string[] GetInfo(int parRowId)
		{
			string[] oRetValue;

			try
			{
				RawRow oRow = scRow[parRowId];
				string[] aoKeys = oRow.ArrayKey();
				RawIndex oIndex = new RawIndex();

				foreach (string sKey in aoKeys)
				{
					// Only columns with a non-empty value are listed, each as "label: formatted
					// value".
					if (oRow.ValueLength(sKey) > 0) oIndex.Add(string.Format("{0}: {1}", scField[sKey].atLabel, oRow.FormatValue(scField[sKey])));
				}

				oRetValue = oIndex.ArrayOf<string>();
			}
			catch (Exception oExcept)
			{
				oRetValue = null;
				ndScreen.ShowException(oExcept, Name, "GetInfo");
			}

			return oRetValue;
		}

		internal RowFace CreateRow() { return scRow.Create<RowFace>(scField); }

		RowFace ParseRow(RawRow parRow) { return new RowFace(parRow); }

		/// <summary>
		/// All properties that depend on the scene read this reference.
		/// </summary>
		internal TableFace(NodeTable parTable, InteractWorkScene parHyperScene) : base(parTable)
		{
			ndHyperScene = parHyperScene;
		}
	}
}
