/*
 * Describes where a set of source files comes from and how their background is shown. The origin
 * file name, temp path and display settings are XML values, while the origin folder exists only in
 * memory and DataOrigin sets it. Per-file entries live in a SectorSourceData child, which the
 * constructor builds or InitSourceData builds with a derived type, and they are reached by
 * position or file name. SourceTemplate must run before Add, because Add clones that template for
 * each new file. SetBackground copies the curtain settings onto an interface sector, resolving a
 * relative image against the origin folder.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;

using System;

namespace SOLLALIX.Model_Xml {
	public class SectorOrigin : RawXml {
		#region declaration
		private const string Name = "SectorOrigin";

		//attributes
		private const string c_originfile = "SourceFile";    //attribute
		private const string c_tmppath = "TempPath";         //attribute

		//subnodes 
		private const string c_scene = "Scene";
		private const string c_alignh = "FaceAlignH";
		private const string c_alignv = "FaceAlignV";
		private const string c_curtainimg = "BackCurtainImg";
		private const string c_curtaincolor = "BackCurtainColor";
		private const string c_curtainopacity = "BackCurtainOpacity";

		private const string c_sector = "SectorOrigin";
		#endregion

		#region propriedade indexadora
		public NodeSourceData this[int index] { get { return scSourceData[index]; } }
		public NodeSourceData this[string key] { get { return scSourceData[key]; } }
		#endregion

		#region propriedade privada
		/// <summary>
		/// Recomputed from atOriginFolder on every read, so it follows the latest DataOrigin call.
		/// </summary>
		public bool atIsOriginUrl { get { return GearPath.IsUrl(atOriginFolder); } }
		#endregion

		#region propriedade publica

		public string atOrigin {
			get { return GearPath.Combine(atOriginFolder, atOriginFile); }
		}

		//attributes
		public string atOriginFile {
			get { return ValueStr(c_originfile); }
			private set { SetValue(c_originfile, value); }
		}

		//nodes
		public string atOriginFolder { get; private set; }
		public string atScene {
			get { return ValueStr(c_scene); }
			set { SetValue(c_scene, value); }
		}

		public string atAlignH {
			get { return ValueStr(c_alignh); }
			set { SetValue(c_alignh, value); }
		}

		public string atAlignV {
			get { return ValueStr(c_alignv); }
			set { SetValue(c_alignv, value); }
		}

		public string atCurtainImg {
			get { return ValueStr(c_curtainimg); }
			set { SetValue(c_curtainimg, value); }
		}

		public string atCurtainColor {
			get { return ValueStr(c_curtaincolor); }
			set { SetValue(c_curtaincolor, value); }
		}

		public string atTmpPath {
			get { return ValueStr(c_tmppath); }
			set { SetValue(c_tmppath, value); }
		}

		public double atCurtainOpacity {
			get { return NeutralDbl(c_curtainopacity); }
			set { SetValue(c_curtainopacity, value); }
		}

		//run time
		public SectorSourceData scSourceData { get; private set; }

		protected NodeSourceData ndTemplateData { get; private set; }

		#endregion

		#region funcao privada

		/// <summary>
		/// Clones the template, so SourceTemplate must have run first; with a null template the
		/// exception is reported and null is returned. A URL origin keeps the given name whole,
		/// while a local origin keeps only the file-name part. That stored name becomes the lookup
		/// key in scSourceData.
		/// </summary>
		public NodeSourceData Add(string parFileName, string parMime) {
			NodeSourceData OriginData;

			try {
				OriginData = ndTemplateData.Duplicate();

				if (atIsOriginUrl) {
					OriginData.atFileName = parFileName;
				} else {
					OriginData.atFileName = GearPath.FileName(parFileName);
				}

				OriginData.atMime = parMime;
				scSourceData.Add(OriginData.atFileName, OriginData);
			} catch (Exception ex) {
				OriginData = null;
				GearModelCore.ShowException(ex, Name, "Add");
			}

			return OriginData;
		}
		#endregion

		#region funcao publica

		public NodeSourceData[] ArrayNode() { return scSourceData.ArrayNode(); }

		/// <summary>
		/// return SourceData by FileName, if not find, return SourceData[0], if not SourceData[0],
		/// create new and return Sourcedata
		/// </summary>
		/// <param name="parFileName">FileName</param>
		/// <returns></returns>
		public NodeSourceData GetSourceData(string parFileName) {
			NodeSourceData SourceData;
			try {
				// The name is first cut to its file-name part, so "C:\in\a.pdf" looks up "a.pdf".
				// The last fallback node is never added to the sector, so changes made to it are
				// not kept in the document.
				parFileName = GearPath.FileName(parFileName);
				SourceData = this[parFileName];

				if (SourceData == null) {
					SourceData = this[0];
					if (SourceData == null) {
						//caso o SourceData for nulo NodeTemplate apenas para controlar o flow do processo!
						SourceData = new NodeSourceData();
					}
				}
			} catch (Exception) { throw; }

			return SourceData;
		}

		public bool SetBackground(SectorInterface parScInterface) {
			bool Status = false;

			try {
				//Curtain Image is Rooted 
				if (!string.IsNullOrWhiteSpace(atCurtainImg)) {
					if (GearPath.IsUrl(atCurtainImg) || GearPath.IsRooted(atCurtainImg)) {
						parScInterface.atBackImage = atCurtainImg;
					}
					//Curtain Image is Folderish or only a filename
					else if (atIsOriginUrl) {
						//is just concat string, need be a path mask
						parScInterface.atBackImage = atOriginFolder + atCurtainImg;

					} else {
						//Curtain Image is File name
						parScInterface.atBackImage = GearPath.Combine(atOriginFolder, atCurtainImg);
					}
				}

				//Curtain Color maybe red, green, blue, #AF332C
				if (!string.IsNullOrWhiteSpace(atCurtainColor)) {
					parScInterface.atBackLensColor = atCurtainColor;
				}

				//Curtain Opacity;
				if (!(atCurtainOpacity < 0)) {
					parScInterface.atBackOpacity = atCurtainOpacity;
				}

				Status = true;
			} catch (Exception) { throw; }

			return Status;
		}

		public void SourceTemplate(NodeSourceData parSourceData) {
			ndTemplateData = parSourceData;
		}

		public bool DataOrigin(string parOrigin) {
			bool _Status = false;

			try {
				if (GearPath.IsUrl(parOrigin)) {
					atOriginFile = GearAux.SplitLast(parOrigin, "/");   // file
					atOriginFolder = parOrigin.Replace(atOriginFile, ""); // http://teste/new/
				} else if (string.IsNullOrWhiteSpace(GearPath.FileExtension(parOrigin))) {
					atOriginFolder = parOrigin;
				} else {
					atOriginFolder = GearPath.FolderName(parOrigin);
					atOriginFile = GearPath.FileName(parOrigin);
				}

				_Status = true;
			} catch (Exception) { throw; }

			return _Status;
		}

		/// <summary>
		/// Removes the entry from both the key index and the XML through SectorSourceData.Delete.
		/// </summary>
		public void Delete(NodeSourceData parSourceData) {
			scSourceData.Delete(parSourceData);
		}

		/// <summary>
		/// Generic so a derived origin can attach its own SectorSourceData subclass: pass parInit
		/// false to the constructor, then call this with the derived type.
		/// </summary>
		public void InitSourceData<T>() where T : SectorSourceData {
			scSourceData = GetOrAdd<T>(SectorSourceData.c_sector);
		}

		#endregion

		#region constructor/destructor
		public SectorOrigin(RawXml parXml) : this(parXml, true) { }

		public SectorOrigin(RawXml parXml, bool parInit) : base(parXml) {
			//Nivel obrigatorio do Sector yellow file
			if (parInit) InitSourceData<SectorSourceData>();
		}
		#endregion
	}
}
