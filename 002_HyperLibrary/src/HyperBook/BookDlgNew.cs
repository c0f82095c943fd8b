/*
 * Drives the new-book dialog. A type selector (PptxOff, PptxGem, Pdf, Image) stores the project
 * type and PPTX engine. OpenLocal then prompts for files, loads them as a BookOrigin and starts a
 * progress task, and the action name of that task's AsyncCommand selects the matching branch of
 * ActProgressComplete. Remote sources take a longer path: OpenRemote or DataAxis fills a file
 * grid, a grid click reaches ExecuteAction, and the downloaded files are dispatched by MIME type
 * in OriginEvaluator. The type and engine are instance state, so a selector must run before
 * OpenLocal.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Render;
using SOLLALIX.Platform_2D;
using SOLLALIX.Model_Collection;
using System;
using SOLLALIX.Axis_Flatland.Form;
using System.Diagnostics;
using SOLLALIX.Markup_WPF;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SOLLALIX.Interop_PptxCore;
using SOLLALIX.Platform_3D;

namespace HyperBook
{
    /// <summary>
    /// WorkShop for HyperBook
    /// </summary>
    using Common;
    class BookDlgNew : CommonDlgNew
    {
        private const string Name = "BookDlgNew";

        /// <summary>
        /// Name of the dialog area that receives the file grid built by ActProgressComplete and
        /// DataAxis.
        /// </summary>
        private const string c_flatFileArea = "FlatFileArea";
        private const string c_PromptFile = "PromptFileName";
        /// <summary>
        /// Default file name offered by PromptImage; a returned path containing it makes
        /// PromptForFile load every image in the chosen folder instead of the single selection.
        /// </summary>
        private const string c_allimages = "[AllImages]";
        private const string c_ProjectType = "cmbProjectType";
        /// <summary>
        /// Interface name that FlatElement parses to build the dialog's start layout.
        /// </summary>
        internal const string c_flatstart = "FlatStartSession";

        /// <summary>
        /// Soft cast that yields null when axInteract is not a HyperBookScene; members that use it
        /// would then throw, and their catch blocks report it.
        /// </summary>
        new internal HyperBookScene ndScene { get => axInteract as HyperBookScene; }

        /// <summary>
        /// Hard cast that throws InvalidCastException when the base origin is not a BookOrigin; a
        /// null origin passes through as null, which OpenLocal tests for.
        /// </summary>
        new private BookOrigin scOrigin { get => (BookOrigin)base.scOrigin; }
        /// <summary>
        /// Set by the type selectors and by OriginEvaluator; chooses the prompt and worker in
        /// OpenLocal and enables per-slide handling in ActProgressAsync.
        /// </summary>
        private SOLLALIX.Model_Const.sollalix_FileType atProjectType { get; set; }
        /// <summary>
        /// Engine picked by PptxOff or PptxGem; OpenLocal copies it onto the origin before the PPTX
        /// import starts.
        /// </summary>
        private EnumPPTXEngine atPPTXEngine { get; set; }

        /// <summary>
        /// Hard cast of the import object that the constructor creates as a BookImport.
        /// </summary>
        new private BookImport ndImport { get => (BookImport)base.ndImport; }

        //End-All
        protected override bool ActProgressComplete(AsyncCommand parCommand)
        {
            // Runs when a progress task ends. The switch keys on the action name given to the
            // AsyncCommand when the task was started, and any unlisted action leaves the result
            // false. Exceptions are reported and the result is false.
            bool boReturn = false;

            try
            {
                switch (parCommand.atAction)
                {

                    // Remote origin text: OriginByte loads it as a BookOrigin, a temporary path is
                    // set for the downloads, and FromHttpText starts fetching the files.
                    case "GetHttpTextAsync":
                        if (!OriginByte<BookOrigin>(parCommand))
                            break;
                        scOrigin.atTmpPath = ndHyperApp.TmpPath();

                        //From Http
                        boReturn = FromHttpText();
                        break;

                    case "GridDownloadAsync":
                        // Because of the assignment, a blank parameter string ends the branch with
                        // true without evaluating anything; otherwise OriginEvaluator dispatches
                        // on the files' MIME type.
                        if (boReturn = string.IsNullOrWhiteSpace(parCommand.atParamString))
                            break;

                        boReturn = OriginEvaluator();
                        break;

                    // All three local imports finish the same way: the scene data is set first,
                    // and the viewport is initialised only if that succeeds.
                    case "LocalPPTXAsync":
                    case "LocalImgAsync":
                    case "PDFLocalAsync":
                        if (!ndScene.SetRcData())
                            break;

                        boReturn = InitViewPort();
                        break;

                    case "OpenRemote":
                        // The grid is built from the XamlTable that OpenRemote attached to the
                        // command's parameters; clicks on it route to Execute.
                        XamlTable xtbPromptTable = DiceCommand.ParamFindByType<XamlTable>(parCommand);
                        if (xtbPromptTable != null)
                            boReturn = SetContent(c_flatFileArea, ndCubeRender.CreateGrid(xtbPromptTable), Execute);
                        break;
                }
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "ActProgressComplete");
            }

            return boReturn;
        }

        //Slide progress while importing PPTX
        protected override bool ActProgressAsync(AsyncCommand parCommand)
        {
            // While a PPTX project imports, each PPTXCommand reported is passed to SlidePPTX
            // before the base progress handling runs.
            bool boReturn = false;

            try
            {
                if (atProjectType == sollalix_FileType.Pptx && parCommand is PPTXCommand)
                    ndImport.SlidePPTX(parCommand);

                boReturn = base.ActProgressAsync(parCommand);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "ActProgressAsync");
            }

            return boReturn;
        }

        //Start - OpenRemote
        new public async Task<bool> OpenRemote(AsyncCommand parCommand)
        {
            // Fetches the remote file list as a XamlTable and attaches it to the command instead
            // of showing it. Returns false when the list is null or the fetch throws.
            bool boReturn = false;

            try
            {
                //Http Request
                EdgeHttp htpEdge = ndHyperApp.OpenEdgeHttp(parCommand);

                XamlTable xtbPromptRequest = await FileListAsync(htpEdge, ndCubeRender.scStyle, "");
                // Shown by the completion's OpenRemote case, on the UI thread.
                if (xtbPromptRequest != null)
                    boReturn = parCommand.ParamAdd(xtbPromptRequest);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "OpenRemote");
            }

            return boReturn;
        }

        //Start - Open Remote from DataAxis
        public bool DataAxis(DiceCommand parCommand)
        {
            // Local counterpart of OpenRemote: builds the file list from rcData and shows the grid
            // at once. Returns false when the list is null.
            bool boReturn = false;

            try
            {
                XamlTable xtbPromptOpenLocal = DataAxisFileList(rcData, ndCubeRender.scStyle);
                if (xtbPromptOpenLocal != null)
                    boReturn = SetContent(c_flatFileArea, ndCubeRender.CreateGrid(xtbPromptOpenLocal), Execute);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "DataAxis");
            }

            return boReturn;
        }

        /// <summary>
        /// Stores both the type and the Office engine before the right-hand panel is shown, so a
        /// later OpenLocal follows the PPTX branch.
        /// </summary>
        public bool PptxOff(DiceCommand parCommand)
        {
            atProjectType = sollalix_FileType.Pptx;
            atPPTXEngine = EnumPPTXEngine.Office;

            return ShowFlatRight(parCommand);
        }

        /// <summary>
        /// Same as PptxOff, but with the other engine value.
        /// </summary>
        public bool PptxGem(DiceCommand parCommand)
        {
            atProjectType = sollalix_FileType.Pptx;
            atPPTXEngine = EnumPPTXEngine.GemBox;

            return ShowFlatRight(parCommand);
        }


        /// <summary>
        /// Pdf and Image leave atPPTXEngine at its previous value; only the PPTX path reads it.
        /// </summary>
        public bool Pdf(DiceCommand parCommand)
        {
            atProjectType = sollalix_FileType.Pdf;
            return ShowFlatRight(parCommand);
        }

        public bool Image(DiceCommand parCommand)
        {
            atProjectType = sollalix_FileType.Img;
            return ShowFlatRight(parCommand);
        }

        public bool OpenLocal(DiceCommand parCommand)
        {
            // Branches on the type stored by a selector. Any type other than Img, Pdf and Pptx
            // returns false.
            bool boReturn = false;

            try
            {
                switch (atProjectType)
                {
                    //Open Local Images
                    case sollalix_FileType.Img:
                        // The prompt's result is not read here; the branch goes on only when
                        // scOrigin is non-null.
                        PromptImage();

                        //Calling Local Server Process
                        if (scOrigin != null)
                            CreateProgressAsync(LocalImgAsync, new AsyncCommand("LocalImgAsync"));

                        // The image branch returns true even when no origin was loaded and no task
                        // started, while the PDF branch returns the result of CreateProgressAsync.
                        boReturn = true;
                        break;

                    //Open Local PDF
                    case sollalix_FileType.Pdf:
                        PromptForFile(EnumStringTable.Dlg_Filter_Pdf, "", "application/pdf", true);

                        //Calling Local Server Process
                        if (scOrigin != null)
                            boReturn = CreateProgressAsync(PDFLocalAsync, new AsyncCommand("PDFLocalAsync"));

                        break;

                    //Open Local PPTX
                    case sollalix_FileType.Pptx:
                        PromptForFile(EnumStringTable.Dlg_Filter_Pptx, "", "application/vnd.openxmlformats-officedocument.presentationml.presentation", true);

                        //Calling Local Server Process
                        if (scOrigin != null)
                        {
                            // The engine is copied before the task starts, so the origin carries
                            // it when the import begins.
                            scOrigin.atPPTXEngine = atPPTXEngine;
                        CreateProgressAsync(LocalPPTXAsync, new AsyncCommand("LocalPPTXAsync"));
                        }
                        boReturn = true;
                        break;

                    //Invalid
                    default:
                        boReturn = false;
                        break;
                }
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "OpenLocal");
            }

            return boReturn;
        }

        private async Task<bool> LocalPPTXAsync(AsyncCommand parCommand)
        {
            // Worker for the LocalPPTXAsync action. ImportLocalPPTxAsync catches its own
            // exceptions, so this normally returns true once the import has been awaited.
            bool
                boReturn = false;

            try
            { 
                // Import runs on a worker thread; completion is dispatched by the progress object
                // only after it finishes, so the scene is never built from a partial import.
                await Task.Run(() => ImportLocalPPTxAsync(parCommand));
                boReturn = true;
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "LocalPPTXAsync");
            }

            return boReturn;
        }

        private async Task<bool> PDFLocalAsync(AsyncCommand parCommand)
        {
            // Worker for the PDFLocalAsync action. The import receives the command's progress
            // object; an exception is reported and the result is false.
            bool boReturn = false;

            try
            {

                //Start Import Process
                await Task.Run(() => ndImport.ImportPDFLocal(parCommand.ndProgressAsync));

                boReturn = true;
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "PDFLocalAsync");
            }

            return boReturn;
        }

        private async Task<bool> LocalImgAsync(AsyncCommand parCommand)
        {
            // Worker for the LocalImgAsync action, built the same way as PDFLocalAsync but calling
            // ImportImage.
            bool
                boReturn = false;

            try
            {
                //Start Import Process
                await Task.Run(() => ndImport.ImportImage(parCommand.ndProgressAsync));

                boReturn = true;
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "LocalImgAsync");
            }

            return boReturn;
        }

        internal bool FlatElement()
        {
            // Builds the start layout from the interface named by c_flatstart as a dialog element,
            // then routes a click. The result is the result of RouteClick.
            bool boReturn = false;

            try
            {
                RawElement xplRenderStart = ndRender.ParseInterface(c_flatstart);

                FlatElement(xplRenderStart, sollalix_Flat.Dialog);
                boReturn = RouteClick(true, true);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "FlatElement");
            }

            return boReturn;
        }

        internal string[] PromptImage()
        {
            // Prompts for images with c_allimages as the default name, does not require the file
            // to exist, and uses the JPEG MIME type for every selection.
            string[] straReturn;

            try
            {
                straReturn = PromptForFile(EnumStringTable.Dlg_Filter_Image, c_allimages, "image/jpeg", false);
            }
            catch (Exception exc)
            {
                straReturn = null;
                ndScreen.ShowException(exc, Name, "PromptImage");
            }

            return straReturn;
        }

        /// <summary>
        /// Open File or Images
        /// </summary>
        /// <param name="parDlgFilter"></param>
        /// <param name="parFileName"></param>
        /// <param name="parFileExists"></param>
        /// <returns></returns>
        private string[] PromptForFile(EnumStringTable parDlgFilter, string parFileName, string parMime, bool parFileExists)
        {
            // Returns the selected paths after they have been loaded as the origin. Returns null
            // on an empty selection, a load failure or an exception.
            string[] straReturn;

            try
            {
                string strFilter = ndHyperApp.GetString(parDlgFilter);

                straReturn = GearFileDialog.OpenFile(
                                        ndHyperApp.GetString(EnumStringTable.Dlg_File_Title), ""
                                        , parFileName, strFilter, parFileExists, true);

                // A null selection returns at once without loading an origin.
                if (straReturn == null)
                    return straReturn;

                //All Images? Scan Folder for all Image files
                if (IsAllImages(straReturn[0]))
                    straReturn = AllImages(GearPath.FolderName(straReturn[0]));

                //Set Source
                if (straReturn != null)
                    if (!FileTextStart(straReturn, parMime))

                        //Avoid Test Origin 0
                        straReturn = null;

            }
            catch (Exception exc)
            {
                straReturn = null;
                ndScreen.ShowException(exc, Name, "PromptForFile");
            }

            return straReturn;
        }

        /// <summary>
        /// Get All images from a folder
        /// </summary>
        /// <param name="parFolder"></param>
        /// <returns></returns>
        private string[] AllImages(string parFolder)
        {
            // Reuses the pattern part of the image filter; for a filter shaped
            // "Images|*.jpg;*.png", index 1 is "*.jpg;*.png". Files matching each pattern are
            // gathered from the folder in order. A filter with no '|' throws on index 1, and the
            // result is null.
            string[] straReturn;

            try
            {
                string[] straPrompt = ndHyperApp.GetString(EnumStringTable.Dlg_Filter_Image).Split('|')[1].SyntaxSplit(true);

                RawIndex ndTreeResult = new RawIndex();

                foreach (string strFilter in straPrompt)
                {
                    // A "*.json" pattern in the filter is skipped, so the folder scan does not
                    // gather those files.
                    if (strFilter != "*.json")
                        ndTreeResult.AddArray(GearPath.ArrayFile(parFolder, strFilter));
                }

                straReturn = ndTreeResult.ArrayOf<string>();
            }
            catch (Exception exc)
            {
                straReturn = null;
                ndScreen.ShowException(exc, Name, "AllImages");
            }

            return straReturn;
        }

        private bool IsAllImages(string parFileName)
        {
            // This is a substring test, so the placeholder matches anywhere in the returned path.
            return parFileName.IndexOf(c_allimages) > -1;
        }

        public bool ExecuteAction(DiceCommand parCommand)
        {
            // Action handler registered by the constructor. Only commands whose source is
            // GridFileList are handled, and the cast to AsyncCommand throws for any other
            // DiceCommand type; the catch reports it.
            bool boReturn = false;

            try
            {
                //Action From File List
                if (parCommand.atSource == "GridFileList")
                    boReturn = FromGridPdf((AsyncCommand)parCommand);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "ExecuteAction");
            }

            return boReturn;
        }

        private bool FromGridPdf(AsyncCommand parCommand)
        {
            bool boReturn = false;

            try
            {
                //Take raw GridResult file list
                string[] straFileSource = GridFileArray(parCommand);

                // The files chosen in the grid become a BookOrigin with the remote URL and the PDF
                // MIME type; streaming runs only if that succeeds.
                if (OriginApp<BookOrigin>(straFileSource, atRemoteUrl, "application/pdf"))
                    boReturn = GridFileStream(parCommand);
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "FromGridPdf");
            }

            return boReturn;
        }

        /// <summary>
        /// The origin is a BookOrigin, the type this dialog reads.
        /// </summary>
        protected override bool FileTextStart(string[] parFileName, string parMime)
        {
            return FileTextStart<BookOrigin>(parFileName, parMime);
        }

        internal bool InitViewPort()
        {
            return ndScene.axScenery.InitViewPort(true);
        }

        private async Task<bool> ImportLocalPPTxAsync(AsyncCommand parCommand)
        {
            // Inner PPTX worker reached from LocalPPTXAsync. It catches its own exceptions and
            // reports them under the name ImportLocalAsync.
            bool boReturn = false;

            try
            { 
                //Start Import Process
                await Task.Run(() => ndImport.ImportLocalPptx(parCommand.ndProgressAsync));
                boReturn = true;
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "ImportLocalAsync");
            }

            return boReturn;
        }

        /// <summary>
        /// The origin read from the remote JSON: its files are downloaded, then evaluated as a
        /// grid download is.
        /// </summary>
        private bool FromHttpText()
        {
            return GridFileStream(new AsyncCommand("GridDownloadAsync") { atParamString = scOrigin.atOrigin });
        }

        private bool OriginEvaluator()
        {
            // Only the first origin entry's MIME type decides the import for the whole origin. For
            // example, a first entry of image/png sets the Img type and starts the image worker.
            // Other MIME types return false and start nothing.
            bool boReturn = false;

            try
            {
                switch (scOrigin[0].atMime)
                {
                    case "image/jpeg":
                    case "image/png":
                        atProjectType = sollalix_FileType.Img;
                        boReturn = CreateProgressAsync(LocalImgAsync, new AsyncCommand("LocalImgAsync"));
                        break;

                    case "application/pdf":
                        // The PDF case leaves atProjectType at whatever value was stored before.
                        boReturn = CreateProgressAsync(PDFLocalAsync, new AsyncCommand("PDFLocalAsync"));
                        break;

                    case "application/vnd.openxmlformats-officedocument.presentationml.presentation":
                        atProjectType = sollalix_FileType.Pptx;
                        boReturn = CreateProgressAsync(LocalPPTXAsync, new AsyncCommand("LocalPPTXAsync"));
                        break;

                    default:
                        boReturn = false;
                        break;
                }

            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "OriginEvaluator");
            }

            return boReturn;
        }

        public BookDlgNew(HyperBookScene parInteract) : base(parInteract)
        {
            try
            {
                // ExecuteAction is registered only when Init accepts the new BookImport; a failure
                // or an exception leaves the dialog without an action handler.
                if (Init(new BookImport(this)))
                    InitAction(this, ExecuteAction);
            }
            catch (Exception exc)
            {
               ndScreen.ShowException(exc, Name, "BookDlgNew: Constructor");
            }
        }
    }
}
