/*
 * Keeps a project document in its XML base and ties it to a rack of work scenes and a rack of data
 * tables. Both constructors call the private Init, which binds those racks to the
 * "SectorWorkScene" and "SectorData/SectorTable" sections of the XML. Save copies each live
 * scene's camera into its work scene, lets each scene's interact write into the zip, rewrites the
 * table section from rcData, and then adds the XML as "file.sollalix.xml". Init(zip) does the
 * reverse for an opened file, and Close releases data, then scenes, then the base.
 */
using System;
using SOLLALIX.Cube_Const;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Axis_Core {
	/// <summary>
	/// Project document: scenes, data tables and their relations, saved as a zip with file.sollalix.xml
	/// at its root.
	/// </summary>
	public class AxisProject : FileProject {
		private const string Name = "AxisProject";

        /// <summary>
        /// Set as atSource on the start command that Init(zip) builds for each scene.
        /// </summary>
        internal const string c_projectopen = "ProjectOpen";
		private const string c_type         = "ProjectType";
		/// <summary>
		/// Read through AxisMundi on every access rather than cached.
		/// </summary>
		private AxisScenery axScenery { get { return AxisMundi.axScenery; } }
		private AxisModel axModel { get { return AxisMundi.axModel; } }

		public DiceWorkScene this[int index] { get { return scWorkScene[index]; } }
		public DiceWorkScene this[string key] { get { return scWorkScene[key]; } }

		/// <summary>
		/// Hides the base property; the cast holds because the private Init always assigns a
		/// RackWorkScene.
		/// </summary>
		public  new RackWorkScene scWorkScene  { get { return (RackWorkScene)base.scWorkScene; } set { base.scWorkScene = value; } }
		public RackData rcData { get; private set; }
		public string atFileName { get; private set; }
		public bool atAltered { get; set; }
		/// <summary>
		/// Stored in the document under "ProjectType", so it is saved with the XML.
		/// </summary>
		public hcProject atType { get { return (hcProject)ValueEnum<hcProject>(c_type); } set { SetValue(c_type, value); } }
		private string atCurScene { get { return this.scWorkScene.atCurScene; } }

		/// <summary>
		/// The new rack has no scTable, unlike the one the private Init builds.
		/// </summary>
		internal void RackDataReset() { this.rcData = new RackData(); }
		/// <summary>
		/// "&lt;new&gt;" is the name the parameterless constructor sets, so this is true until a
		/// save succeeds.
		/// </summary>
		public bool NewFile() { return atFileName == "<new>"; }
		internal bool CurScene(string parScene) { return scWorkScene.CurScene(parScene); }

		/// <summary>
		/// The order matters: cameras go into the XML and Serialize rewrites the table section
		/// before the XML is added to the zip. Any false step returns false and leaves atAltered
		/// and atFileName unchanged, but atType keeps the new value.
		/// </summary>
		public bool Save(string parFileName, hcProject parType) {
			bool vrAnswer = false;
			try {
				this.atType = parType;

				ZipFileProject vrZip = new ZipFileProject() { atName = parFileName };
				foreach (DiceWorkScene vrWorkScene in scWorkScene.ArrayNode()) {
					// The scenery is indexed by the work scene's id, so each saved scene must
					// exist there.
					LandScene vrScene = axScenery[vrWorkScene.atId];
					vrWorkScene.CameraSerialize(vrScene);
					if (!vrScene.ndInteract.ProjectSave(vrZip)) { return vrAnswer; }
				}
				if (!rcData.Serialize()) { return vrAnswer; }
				vrZip.Add("file.sollalix.xml", atXmlDocument);
				if (vrZip.CreateZip(parFileName)) {
					vrAnswer = true;
					atAltered = false;
					atFileName = parFileName;
				}
			} catch (Exception vrErr) {
				AxisMundi.ShowException(vrErr, Name, "Save");
			}
			return vrAnswer;
		}

		/// <summary>
		/// Restarts every scene except SollaLixInteract links, passing the stored instance number; only
		/// the current scene gets its camera, content, viewport and orientation restored.
		/// </summary>
		internal bool Init(ZipFileProject parZipProject) {
			// Only the current scene decides the result, so this stays false if no work scene has
			// atCurScene's id.
			bool vrAnswer = false;
			try {
				DiceWorkScene[] vrList = scWorkScene.ArrayNode();
				bool vrCurScene;
				string vrCurSceneId = scWorkScene.atCurScene;
				foreach (DiceWorkScene vrWorkScene in vrList) {
					vrCurScene = vrWorkScene.atId.Equals(vrCurSceneId);
					if (!vrWorkScene.atLinkId.Equals("SollaLixInteract")) {
						DiceCommand vrCommand = new DiceCommand(vrWorkScene.atLinkId) { atSource = c_projectopen, atParamString = vrWorkScene.atInstance.ToString() };
						axScenery.ProjectStart(vrCommand);
						// Read right after ProjectStart, so it is the scene that call just
						// created.
						LandScene vrScene = axScenery.ndNewScene;
						if (vrCurScene) {
							if (vrScene.ResetCamera() && vrScene.ndInteract.ProjectOpen(parZipProject)) {
								vrAnswer = axScenery.InitViewPort(false);
								if (vrAnswer) { axModel.SetOrientation(vrWorkScene.atOrientation); }
							}
						}
					}
				}
			} catch (Exception vrErr) { AxisMundi.ShowException(vrErr, Name, "Init"); }
			return vrAnswer;
		}

		/// <summary>
		/// rcData gets the same scTable instance that is bound to the XML, so its Serialize writes
		/// into this document.
		/// </summary>
		private void Init() {
			this.atAltered = false;
			this.scWorkScene = new RackWorkScene(base["SectorWorkScene"]);
			this.scTable = new SectorTable(base["SectorData"]["SectorTable"]);
			this.rcData = new RackData(this.scTable);
		}
		/// <summary>
		/// "sollalix_document" is passed to the base as the document's root.
		/// </summary>
		internal AxisProject() : base("sollalix_document") {
			atFileName = "<new>";
			Init();
		}

		internal AxisProject(ZipFileProject parZipProject) : base(parZipProject.ndProject) {
			atFileName = parZipProject.atName;
			Init();
		}

		/// <summary>
		/// Data is closed before scenes and both are nulled, so a repeated Close skips them through
		/// the null checks.
		/// </summary>
		public override void Close() {
			this.rcData?.Close();
			this.rcData = null;
			this.scWorkScene?.Close();
			this.scWorkScene = null;
			base.Close();
		}
	}
}
