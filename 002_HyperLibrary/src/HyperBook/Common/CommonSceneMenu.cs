/*
 * Scene menu that builds a FlatExport panel on first use and exports the scene as images or a PDF
 * with progress. Clicks on the panel come back through ExecuteAction, which dispatches by source
 * and action to ActPdfOK, ActImgOK or a folder picker. Each export validates first, then starts
 * its async export with a named AsyncCommand. ActProgressComplete matches those names to open the
 * output folder.
 */
namespace HyperBook.Common {
    using System;

    using SOLLALIX.Axis_Core;
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_Core;
    using SOLLALIX.View_Action;

    public partial class CommonSceneMenu : FlatSceneMenu {
        const string Name = "CommonSceneMenu";
        const string c_export = "FlatExport";
        protected FlatExportKeyValue ndFlatExport { get; private set; }

        /// <summary>
        /// Only the two export action names open the folder; any other finished command returns
        /// false.
        /// </summary>
        protected override bool ActProgressComplete(AsyncCommand parCommand) {
            bool rzResult = false;
            try {
                switch(parCommand.atAction) {
                    case "ExportImgAsync":
                    case "ExportPdfAsync":
                        rzResult = ndFlatExport.ShowFolder();
                        break;
                }

            } catch(Exception ex) {
                ShowException(ex, Name, "ActProgressComplete");
            }
            return rzResult;
        }

        public bool ActPdfOK(DiceCommand parCommand) {
            return ExportPdf(parCommand);
        }
        public bool ActImgOK(DiceCommand parCommand) {
            return ExportImg(parCommand);
        }

        public virtual bool ActExport(DiceCommand parCommand) {
            bool rzResult = false;
            try {
                RawElement rzPanel; ActionEvent rzEvent;
                // The panel is parsed and wired once, with its click handlers routed to
                // ExecuteAction, and the wrapper is kept for reuse. If Init fails the method
                // returns false, but ndFlatExport is already set, so the next call reuses the
                // panel and skips Init.
                if(ndFlatExport == null) {
                    rzPanel = ndRender.ParseInterface<RawElement>("FlatExport");
                    rzEvent = ExecuteAction;
                    rzPanel.MouseClick(rzEvent, rzEvent);
                    ndFlatExport = new FlatExportKeyValue(rzPanel, this);
                    if(!ndFlatExport.Init())
                        return rzResult;
                } else
                    rzPanel = ndFlatExport.ndPanel;
                if(ndFlatExport.ApplyRules())
                    rzResult = SetContent(rzPanel);
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "ActExport");
            }
            return rzResult;
        }

        protected bool ExportImg(DiceCommand parCommand) {
            bool rzResult = false;
            try {
                if(!ndFlatExport.ValidPdfImg("_img"))
                    return rzResult;
                rzResult = CreateProgressAsync(ndFlatExport.ExportImgAsync, new AsyncCommand("ExportImgAsync"));
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "ExportImg");
            }
            return rzResult;
        }
        protected bool ExportPdf(DiceCommand parCommand) {
            bool rzResult = false; string rzImgSource = string.Empty; RawLabel rzLabel = null;
            try {
                if(!(ndFlatExport.ValidPdfImg(".pdf")))
                    return rzResult;
                // The clicked label's value is saved and the label disabled while the export
                // starts. The finally block re-enables it and restores the value, including when
                // starting the export throws.
                rzLabel = parCommand.GetElement<RawElement>().Parse<RawLabel>();
                rzImgSource = rzLabel.atValue;
                rzLabel.atIsEnabled = false;
                rzResult = CreateProgressAsync(ndFlatExport.ExportPdfAsync, new AsyncCommand("ExportPdfAsync"));
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "ExportPdf");
            } finally {
                if(rzLabel != null) {
                    rzLabel.atIsEnabled = true;
                    rzLabel.SetValue(rzImgSource);
                }
            }
            return rzResult;
        }
        public override bool ExecuteAction(DiceCommand parCommand) {
            bool rzResult = false;
            try {
                // Both checks test the same action, so at most one of them matches.
                switch(parCommand.atSource) {
                    case c_export:
                        if(parCommand.atAction == "ActPdfOK")
                            rzResult = ActPdfOK(parCommand);
                        if(parCommand.atAction == "ActImgOK")
                            rzResult = ActImgOK(parCommand);
                        break;
                    case "FlatFolder":
                        if(parCommand.atAction == "ActOpenLocal") {
                            // A cancelled dialog gives null and leaves the export path unchanged.
                            // Otherwise the folder of the first chosen file becomes the path.
                            string[] rzFile = GearFileDialog.OpenFile("Destination Folder", GearLauncher.MyDocuments(""), "[EstaPasta]", "AllFiles|*.*", false, false);
                            if(rzFile != null)
                                ndFlatExport.atPath = GearPath.FolderName(rzFile[0]);
                        }
                        break;
                }
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "ExecuteAction");
            }
            return rzResult;
        }
        public CommonSceneMenu(InteractWorkScene parInteract) : base(parInteract) {
        }
    }
}
