/*
 * Adapts the PowerPoint interop base to a SectorPPTXFile worker that does the real work. InitAsync
 * must run first to create that worker from the origin. OpenPresentation then initializes it with
 * the file name and progress callback, and exports only if that succeeds, while ExportTransparent
 * renders through it. Close releases the worker and clears it before the base closes.
 */
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Interop_PptxCore;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using System;
using System.Threading.Tasks;
namespace SOLLALIX.Interop_PptxSpire
    {
    public class PptxSpire : InteropPPTX
        {
        private const string Name = "PptxSpire";
        /// <summary>
        /// Null until InitAsync runs and again after Close; the export, open and close calls all go
        /// through it.
        /// </summary>
        private SectorPPTXFile scPptxFile { get; set; } = null;

        public override async Task<Boolean> ExportTransparent()
            {
            return await this.scPptxFile.RenderPptx();
            }

        public override async Task<Boolean> OpenPresentation(String parFileName, Boolean parReadOnly)
            {
            Boolean retValue = false;
            try
                {
                // Export runs only when Init returns true; a false Init leaves retValue false
                // without raising an exception.
                if (await this.scPptxFile.Init(this.ndProgressAsync, parFileName, 3))
                    {
                    retValue = await this.scPptxFile.ExportPptx();
                    }
                }
            catch (Exception scEx)
                {
                ShowException(scEx, Name, "OpenPresentation");
                }
            return retValue;
            }

        public override async Task<Boolean> InitAsync(SectorOrigin parOrigin)
            {
            Boolean retValue = false;
            try
                {
                this.scPptxFile = new SectorPPTXFile(parOrigin);
                // Reached only if the worker was constructed, so it yields true; a constructor
                // exception is reported and returns false.
                retValue = await GearAsync.WaitBool(true);
                }
            catch (Exception scEx)
                {
                ShowException(scEx, Name, "InitAsync");
                }
            return retValue;
            }

        public PptxSpire(DiceFlat parFlat, RawProgressAsync parProgressAsync) : base(parFlat, parProgressAsync)
            {
            }

        public override async Task Close()
            {
            this.scPptxFile?.Close();
            this.scPptxFile = null;
            await base.Close();
            }
        }
    }
