/*
 * Base for import helpers that a DialogNew drives. Every property here reaches the scene objects
 * through the dialog it was built with, so they only work between construction and Close.
 * DialogNew.Init stores the helper and then calls Init with the application's table. A derived
 * type has to override Init, because the base version throws.
 */
namespace SOLLALIX.Axis_Flatland {
    using SOLLALIX.Axis_Core;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Cube_AppXml;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Exception;
    using SOLLALIX.Model_Xml;
    using SOLLALIX.View_Control;
    using SOLLALIX.View_Task;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_3D;
    using SOLLALIX.Model_Core;

    public class BaseImport {
        private const string Name = "BaseImport";
        protected DialogNew ndDlgNew { get; private set; }
        public InteractWorkScene axInteract => this.ndDlgNew.axInteract;
        public AxisScenery axScenery => this.axInteract.axScenery;
        public AxisModel axModel => this.axInteract.axModel;
        protected AxisProject axProject => this.axInteract.axProject;
        public LandScreen ndScreen => this.axInteract.ndScreen;
        public LandScene ndLandScene => this.axInteract.ndLandScene;
        public HyperApplication ndHyperApp => this.axInteract.ndHyperApp;
        public SectorOrigin scOrigin => this.ndDlgNew.scOrigin;
        protected RawStateMessage ndStateMessage => this.ndScreen.ndStateMessage;
        public AxisDesktop axDesktop => this.ndLandScene.axDesktop;
        public FlatWebBrowser ndWebBrowser => this.axDesktop.ndWebBrowser;
        public RackFace rcFace => this.axInteract.rcFace;
        public RackData rcData => this.axProject.rcData;
        public DiceRender ndRender => this.axInteract.ndRender;
        public SectorInterface scInterface => this.ndRender.scInterface;

        /// <summary>
        /// This throws unless it is overridden. DialogNew.Init returns this result as its own, so
        /// an override reports whether the helper's setup succeeded.
        /// </summary>
        public virtual bool Init(SectorTable scTable) {
            throw new NodeException("Must Implement: Init");
        }

        public BaseImport(DialogNew parDlgNew) {
            this.ndDlgNew = parDlgNew;
        }
        /// <summary>
        /// After this, every property above throws NullReferenceException, because each of them
        /// goes through ndDlgNew.
        /// </summary>
        public virtual void Close() {
            this.ndDlgNew = null;
        }
    }
}
