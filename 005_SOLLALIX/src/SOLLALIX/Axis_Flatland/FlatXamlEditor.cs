/*
 * Reads a text file as XAML, gives it to the renderer, and adds the parsed element to a grid. With
 * Shift held, the last file is reloaded without opening the file dialog.
 */
namespace SOLLALIX.Axis_Flatland {
    using System;
    using SOLLALIX.Axis_Core;
    using SOLLALIX.Cube_AppXml;
    using SOLLALIX.Model_Command;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Model_Xml;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_Core;
    using SOLLALIX.Platform_Render;
    using SOLLALIX.View_Control;

    internal class FlatXamlEditor : FlatControlArea {
        private const string Name = "FlatXamlEditor";
        private HyperApplication ndHyperApp => this.ndLandApp as HyperApplication;
        private LandScreen ndScreen => this.ndHyperApp.ndInteract.ndScreen;
        private string atDevFileName { get; set; }
        /// <summary>
        /// Cancelling the dialog returns true. Content that the renderer rejects, or a parse that
        /// yields null, returns false.
        /// </summary>
        internal bool LoadXaml(DiceCommand parCommand, RawGrid parGrid) {
            var retValue = false;
            try {
                string[] s = (parCommand.atKeyShift) ? new string[] { this.atDevFileName } : GearFileDialog.OpenFile("open xaml", "", "", "Text File (Utf-8)|*.*");
                if (s == null) {
                    return true;
                }
                // The chosen path is remembered before the file is read, so a Shift-load reuses it
                // even if this load fails. The array slot is reused to hold the file's text.
                s[0] = GearPath.ReadTextFile(this.atDevFileName = s[0]);
                if (!this.ndRender.SetContent(s[0])) {
                    return retValue;
                }
                var el = this.ndRender.Parse();
                if (el != null) {
                    retValue = parGrid.Add(el, true);
                }
            } catch (Exception err) {
                this.ndScreen.ShowException(err, Name, "LoadXaml");
            }
            return retValue;
        }
        internal bool FlatElement() {
            return true;
        }
        internal FlatXamlEditor(DiceRender parRender) : base(parRender) {
        }
    }
}
