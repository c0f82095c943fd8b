/*
 * Provides the tabbed menu panel for an interactive work scene. The constructor keeps the scene
 * and registers ExecuteAction as the panel's action handler, and most properties read through that
 * scene. ActConfig builds a configuration scene and shows it as content. ActExit shows the
 * scenery's exit element and routes its clicks to the scenery's action handler. FlatElement lays
 * out the menu areas and selects the first tab.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_3D;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Platform_2D;
using SOLLALIX.View_Task;
using HyperCube.Scene;

namespace SOLLALIX.Axis_Flatland
{
    public class FlatSceneMenu : FlatTabbed
    {
        private const string Name = "FlatSceneMenu";
        public InteractWorkScene ndHyperScene { get; private set; }
        public SOLLALIX.Axis_Core.LandScreen ndScreen => ndHyperScene.ndScreen;
        protected override RawStateMessage ndStateMessage => ndScreen.ndStateMessage;
        public SOLLALIX.Cube_3D.AxisViewPort axViewPort => ndHyperScene.axViewPort;
        public SOLLALIX.Axis_Core.AxisScenery axScenery => AxisMundi.axScenery;
        public InteractEvaluator ndEvaluator => ndHyperScene.ndEvaluator;
        public HyperCube.Scene.SollaLixInteract ndInteractCube => ndHyperScene.ndSollaLixInteract;
        private SOLLALIX.View_Control.DiceRender ndCubeRender => ndHyperScene.ndSollaLixScene.ndHyperApp.ndRender;
        public SOLLALIX.Model_Command.ActionEvent ndExecuteMenu { get; protected set; }
        public RawTextBox ndStageCaption { get; protected set; }

        public virtual bool ActConfig(SOLLALIX.Model_Command.DiceCommand parCommand)
        {
            bool rcReturn = false;

            try
            {
                // Content is swapped in only when the configuration scene builds its element.
                ConfigWorkScene ndScene = new HyperCube.Scene.ConfigWorkScene(ndHyperScene.ndLandScene, ndCubeRender);

                if (ndScene.FlatElement()) { rcReturn = SetContent(ndScene); }
            }
            catch (Exception e) { ndScreen.ShowException(e, Name, "ActConfig"); }

            return rcReturn;
        }

        public virtual bool ActExit(SOLLALIX.Model_Command.DiceCommand parCommand)
        {
            bool rcReturn = false;

            try
            {
                SOLLALIX.Model_Command.ActionEvent rcEventMethod;

                // Success comes from wiring the element's click events, both to the scenery's
                // ExecuteAction, rather than from SetContent.
                RawElement rcElementWS = ndHyperScene.axScenery.FlatExit(false, false);

                SetContent(rcElementWS);

                rcEventMethod = new SOLLALIX.Model_Command.ActionEvent(axScenery.ExecuteAction);
                rcReturn = rcElementWS.MouseClick(rcEventMethod, rcEventMethod);
            }
            catch (Exception e) { ndScreen.ShowException(e, Name, "ActExit"); }

            return rcReturn;
        }

        /// <summary>
        /// The default handler accepts every command; subclasses override it.
        /// </summary>
        public virtual bool ExecuteAction(DiceCommand parCommand) { return true; }

        public virtual bool LoadCaption(string parCaption) { return true; }

        public virtual bool FlatElement()
        {
            bool rcReturn = false;

            // The first tab is selected only after the layout is built.
            if (FlatElement(Name, "FlatMenuLeft", "FlatMenuArea"))
            {
                rcReturn = SelectTab(0);
            }

            return rcReturn;
        }

        public FlatSceneMenu(InteractWorkScene parHyperScene) : base(parHyperScene.ndRender)
        {
            ndHyperScene = parHyperScene;
            InitAction(this, new ActionEvent(ExecuteAction));
        }
        /// <summary>
        /// After Close, properties that read through ndHyperScene can no longer be used.
        /// </summary>
        public override void Close()
        {
            ndHyperScene = null;
            base.Close();
        }
    }
}
