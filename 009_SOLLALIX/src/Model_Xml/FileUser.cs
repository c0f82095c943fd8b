/*
 * Exposes a launcher user settings XML document as typed properties. Each setting is read and
 * written by a fixed child name through ValueStr, ValueEnum, ValueInt and SetValue of the RawXml
 * base. Both constructors run Init, which attaches the SectorLocation, SectorDeployInfo and
 * SectorRecover subsections and seeds six default values before any property is used.
 * ProxySettings fills a set of proxy fields that live only in memory. Save writes the whole
 * document back as UTF-8 to the path given to the file-name constructor.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Xml {
	public class FileUser : RawXml {
		#region declaration
		private const string Name = "FileUser";
		private const string c_filesector = "LauncherUser";

		//Sector
		private const string c_id = "id";
		private const string c_appmode = "AppMode";
		private const string c_bkimage = "BackImage";
		private const string c_checkupdate = "CheckUpdate";
		private const string c_cultureid = "CultureId";
		private const string c_browserinit = "BrowserEngineInit";
		private const string c_browserengine = "EdgeBrowserEngine";
		private const string c_proxytype = "EdgeProxyType";
		private const string c_faceresolution = "FaceResolution";
		private const string c_galiconsize = "GalleryIconSize";
		private const string c_resolution = "ScreenResolution";
		private const string c_screenconfig = "ScreenConfig";
		private const string c_edgeurlid = "EdgeUrlId";
		#endregion

		#region variavel externa
		internal const string c_sector = "LauncherUser";
		internal const string c_decryptkey = "<decrypt-key>";
		#endregion

		#region propriedade privada
		/// <summary>
		/// Only the file-name constructor sets this. An instance built from a RawXml leaves it
		/// null, so it has no path of its own for Save to use.
		/// </summary>
		private string atFileName { get; set; }
		#endregion

		#region propriedade publica

		public SectorDeployInfo scDeployInfo { get; private set; }
		public SectorRecover scRecover { get; private set; }
		public SectorLocation scLocation { get; private set; }

		/// <summary>
		/// Each setting below has no backing field. The getter reads the named child value on every
		/// access and the setter writes straight into the XML document, so changes reach disk only
		/// through Save.
		/// </summary>
		public string atId {
			get { return ValueStr(c_id); }
			set { SetValue(c_id, value); }
		}

		public string atAppMode {
			get {
				return ValueStr(c_appmode); }
			set { SetValue(c_appmode, value); }
		}

		public string atBackImage {
			get { return ValueStr(c_bkimage); }
			set { SetValue(c_bkimage, value); }
		}

		public sollalix_Update atCheckUpdate {
			get { return ValueEnum<sollalix_Update>(c_checkupdate); }
			set { SetValue(c_checkupdate, value); }
		}

		public string atCultureId {
			get { return ValueStr(c_cultureid); }
			set { SetValue(c_cultureid, value); }
		}

		public string atEdgeUrlId {
			get { return ValueStr(c_edgeurlid); }
			set { SetValue(c_edgeurlid, value); }
		}

		public sollalix_BrowserEngine atEdgeBrowserEngine {
			get { return ValueEnum<sollalix_BrowserEngine>(c_browserengine); }
			set { SetValue(c_browserengine, value); }
		}

		public sollalix_BrowserInit atBrowserEngineInit {
			get { return ValueEnum<sollalix_BrowserInit>(c_browserinit); }
			set { SetValue(c_browserinit, value); }
		}

		public sollalix_ProxyType atEdgeProxyType {
			get { return ValueEnum<sollalix_ProxyType>(c_proxytype); }
			set { SetValue(c_proxytype, value); }
		}

		public int atGalleryIcon {
			get { return ValueInt(c_galiconsize); }
			set { SetValue(c_galiconsize, value); }
		}

		public sollalix_Resolution atFaceResolution {
			get { return ValueEnum<sollalix_Resolution>(c_faceresolution); }
			set { SetValue(c_faceresolution, value); }
		}

		//Runtime

		public string atProxyServer { get; private set; }
		/// <summary>
		/// These proxy values are plain properties, not XML children. They are never saved and only
		/// ProxySettings fills them.
		/// </summary>
		public string atProxyIp { get; private set; }
		public string atProxyPort { get; private set; }
		public string atProxyUser { get; private set; }
		public string atProxyPass { get; private set; }

		#endregion

		#region funcao privada

		public bool ProxySettings(NodeLocation parLocation) {
			atProxyServer = "(none)";
			atProxyUser = parLocation.atProxyUser;
			atProxyPass = parLocation.atProxyPass;

			if (!string.IsNullOrWhiteSpace(atProxyUser)) {
				//(defaultproxy) without @
				string[] txProxy = GearAux.Split(parLocation.atProxyUrl, ":");
				atProxyIp = txProxy[0];
				atProxyPort = txProxy[1];
				atProxyServer = "(defaultproxy)";
			}

			return true;
		}

		#endregion

		#region funcao publica

		/// <summary>
		/// Writes atXmlDocument to atFileName as UTF-8 text and returns GearPath.SaveUtf8TextFile's
		/// result.
		/// </summary>
		public bool Save() {
			return GearPath.SaveUtf8TextFile(atFileName, atXmlDocument);
		}

		#endregion

		#region constructor/destructor

		/// <summary>
		/// Obtains the three subsections through GetOrAdd. It then gives starting values to the
		/// edge URL id, app mode, culture, proxy type, browser engine and browser init settings.
		/// </summary>
		private void Init() {
			scLocation = GetOrAdd<SectorLocation>("SectorLocation");
			scDeployInfo = GetOrAdd<SectorDeployInfo>("SectorDeployInfo");
			scRecover = GetOrAdd<SectorRecover>("SectorRecover");

			SetDefault(c_edgeurlid, "CallaLin");
			SetDefault(c_appmode, "User");
			SetDefault(c_cultureid, "en-US");
			SetDefault(c_proxytype, sollalix_ProxyType.System);
			SetDefault(c_browserengine, sollalix_BrowserEngine.Chromium);
			SetDefault(c_browserinit, sollalix_BrowserInit.Demand);
		}

		public FileUser(RawXml parRawXml) : base(parRawXml) {
			Init();
		}

		/// <summary>
		/// Keeps the path so that a later Save writes back to the same file.
		/// </summary>
		public FileUser(string parFileName) : base(parFileName, sollalix_NodeType.XmlFileOpen) {
			atFileName = parFileName; //guarda o nome do arquivo;
			Init();
		}

		/// <summary>
		/// Closes the deploy-info and recover sections and clears their references before the base
		/// close. The ?. operator lets Close run a second time without a null error.
		/// </summary>
		public override void Close() {
			scDeployInfo?.Close(); scDeployInfo = null;
			scRecover?.Close(); scRecover = null;
			base.Close();
		}
		#endregion
	}
}
