/*
 * Describes one source file inside an origin. Its name, MIME type, password, page range,
 * orientation and face display settings are XML children, while DownloadInfo sets the download
 * paths at run time. The node must sit inside a SectorSourceData whose root is a SectorOrigin,
 * because FullFileName reaches the origin folder through that chain. The parameterless constructor
 * seeds defaults, and SectorOrigin copies them through Duplicate when it adds a file from its
 * template.
 */
using System;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Xml {
	public class NodeSourceData : RawXml {
		#region declaration
		private const string Name = "NodeSourceData";

		//Nodes
		private const string c_mime = "MimeType";
		private const string c_downfrm = "DownloadFrom";
		private const string c_downto = "DownloadTo";
		private const string c_filename = "FileName";
		private const string c_pass = "FilePass";
		private const string c_pageini = "PageIni";
		private const string c_pageend = "PageEnd";
		private const string c_pageorient = "PageOrientation";
		private const string c_pageaspect = "FaceAspect";
		private const string c_facecolor = "FaceBackColor";
		private const string c_faceopacity = "FaceBackOpacity";
		#endregion

		#region constantes
		/// <summary>
		/// SectorSourceData uses this key to index these nodes. It names the same FileName child as
		/// c_filename, so the index key and atFileName read one value.
		/// </summary>
		internal const string c_id = "FileName";
		internal const string c_node = "NodeSourceData";
		#endregion

		#region propriedade privada
		/// <summary>
		/// Both casts throw InvalidCastException unless this node sits under a SectorSourceData
		/// that itself sits under a SectorOrigin.
		/// </summary>
		internal SectorSourceData scDataSource { get { return (SectorSourceData)ndRoot; } }
		internal SectorOrigin scOrigin { get { return scDataSource.scOrigin; } }
		#endregion

		#region propriedade publica

		//attributes  
		public string atMime {
			get { return ValueStr(c_mime); }
			set { SetValue(c_mime, value); }
		}

		//nodes
		public string atFileName {
			get { return ValueStr(c_filename); }
			set { SetValue(c_filename, value); }
		}

		public string atFilePass {
			get { return ValueStr(c_pass); }
			set { SetValue(c_pass, value); }
		}

		public int atPageIni {
			get { return ValueInt(c_pageini); }
			set { SetValue(c_pageini, value); }
		}

		public int atPageEnd {
			get { return ValueInt(c_pageend); }
			set { SetValue(c_pageend, value); }
		}

		public sollalix_Orientation atPageOrientation {
			get { return ValueEnum<sollalix_Orientation>(c_pageorient); }
			set { SetValue(c_pageorient, value); }
		}

		/// <summary>
		/// Reads true only when FaceAspect holds "keep". Setting true writes "keep". Setting false
		/// writes "full" only if the value was "keep", so other aspect values are left as they are.
		/// </summary>
		public bool atKeepAspect {
			get { return ValueEquals(c_pageaspect, "keep"); }
			set {
				if (value) SetValue(c_pageaspect, "keep");
				else if (atKeepAspect) SetValue(c_pageaspect, "full");
			}
		}

		public string atPageAspect {
			get { return ValueStr(c_pageaspect); }
			set { SetValue(c_pageaspect, value); }
		}

		public string atFaceColor {
			get { return ValueStr(c_facecolor); }
			set { SetValue(c_facecolor, value); }
		}

		public double atFaceOpacity {
			get { return NeutralDbl(c_faceopacity); }
			set { SetValue(c_faceopacity, value); }
		}

		//run time
		public string atDownFrom {
			get { return ValueStr(c_downfrm); }
			private set { SetValue(c_downfrm, value); }
		}

		public string atDownTo {
			get { return ValueStr(c_downto); }
			private set { SetValue(c_downto, value); }
		}

		#endregion

		#region funcao privada
		/// <summary>
		/// Reduces a URL-style name to a local file name. It keeps the last part after '?', then
		/// the last part after '=', then applies GearBase.RemoveSpecial. So "get?file=a.pdf"
		/// becomes "a.pdf" before special characters are removed.
		/// </summary>
		public string ValidLocalName(string parFileName) {
			parFileName = GearAux.SplitLast(parFileName, "?");    // ?
			parFileName = GearAux.SplitLast(parFileName, "=");    // =

			return GearBase.RemoveSpecial(parFileName);
		}

		/// <summary>
		/// Stores both paths as XML children. For URL origins, FullFileName returns atDownTo
		/// whenever it is not empty.
		/// </summary>
		public bool DownloadInfo(string parDownFrom, string parDownTo) {
			//kind of download here, not search in this nodesource and not used fullfilename
			atDownFrom = parDownFrom;
			atDownTo = parDownTo;
			return true;
		}
		#endregion

		#region funcao publica

		/// <summary>
		/// For a URL origin, a non-empty atDownTo wins. Otherwise folder and file name are joined
		/// by plain concatenation, which relies on DataOrigin leaving the URL folder with its
		/// trailing '/'. A local origin joins them with GearPath.Combine.
		/// </summary>
		public string FullFileName() {
			//in this version eg. /public/imagem.jpg || /otp/pdf/cert.pdf || page=0n
			string FullName;

			try {
				string txOriginFolder = scOrigin.atOriginFolder;
				if (scOrigin.atIsOriginUrl) {
					if (!string.IsNullOrEmpty(atDownTo)) {
						//tratativa que permite baixar arquivo com nome diferente 
						FullName = atDownTo;
					} else //esta regra trata o arquivo com parametros na url
						FullName = txOriginFolder + atFileName;
				} else {
					FullName = GearPath.Combine(txOriginFolder, atFileName);
				}
			} catch (Exception) { throw; }

			return FullName;
		}

		/// <summary>
		/// Places this node's file name under any given folder, independent of the origin folder.
		/// </summary>
		public string FileNameLocal(string parPath) {
			//last file name
			try {
				return GearPath.Combine(parPath, atFileName);
			} catch (Exception) { throw; }
		}

		/// <summary>
		/// Virtual so a subclass can return a copy of its own type. SectorOrigin.Add uses it to
		/// clone the template node for each new file.
		/// </summary>
		public virtual NodeSourceData Duplicate() {
			try { return this.Duplicate<NodeSourceData>(); }
			catch (Exception) { throw; }
		}
		#endregion

		#region constructor/destructor
		public NodeSourceData(RawXml parXml) : base(parXml) { }

		public NodeSourceData(string parText, sollalix_NodeType parNodeType) : this() { }

		/// <summary>
		/// Defaults for a new node: pages from 1 to -1, aspect "keep", face color Blue at 0.25
		/// opacity, and no orientation.
		/// </summary>
		public NodeSourceData() : base(Name, sollalix_NodeType.XmlNodeName) {
			//apenas pdf
			atPageIni = 1;
			atPageEnd = -1; // all page
			atPageAspect = "keep"; // "full/pre-8x11/ 8x11 / keep "
			//RAW_GEM_FACELENS (Face related)
			atFaceColor = "Blue";
			atFaceOpacity = 0.25;
			atPageOrientation = sollalix_Orientation.None;
		}
		#endregion
	}
}
