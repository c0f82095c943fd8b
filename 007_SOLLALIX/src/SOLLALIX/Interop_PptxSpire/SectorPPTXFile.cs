/*
 * Drives a PowerPoint conversion and keeps its results as an XML sector. Init records the paths,
 * the progress sink and the number of slides per file. ExportPptx then splits the deck into
 * temporary copies of that many slides and has RawSpirePptx save each copy's shapes as PNGs, which
 * fills this sector with slide and shape nodes through Add. RenderPptx afterwards turns each slide
 * node into a XAML canvas and reports it to the progress sink. SetInfo supplies the point and
 * pixel sizes behind the scale factors the canvases use.
 */
using System;
using System.Threading.Tasks;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Xml;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Interop_PptxCore;
using SOLLALIX.Interop_Core;

namespace SOLLALIX.Interop_PptxSpire {
    public class SectorPPTXFile : RawXml {
        #region Declaration
        private const string Name = "SectorPPTXFile";

        private const string c_embedttf = "EmbedTTF";

        private const string c_heightpt = "HeightPt";
        private const string c_widthpt = "WidthPt";

        private const string c_heightpx = "HeightPx";
        private const string c_widthpx = "WidthPx";

        private const string c_sldperfl = "SlidesPFile";

        private const string c_filename = "FileName";
        private const string c_tmppath = "TempPath";
        private const string c_filepath = "FilePath";
        private const string c_fullpath = "FullPath";
        private const string c_sector = "SectorPPTXFile";
        #endregion
        /// <summary>
        /// Paths of the temporary deck copies in creation order, set by ExportPptx through
        /// SetFiles.
        /// </summary>
        public string[] arFile { get; private set; }

        public bool atEmbedTTF { get => ValueBool(c_embedttf); internal set => SetValue(c_embedttf, value); }

        public float atHeightPx { get => ValueFlt(c_heightpx); private set => SetValue(c_heightpx, value); }
        public float atWidthPx { get => ValueFlt(c_widthpx); private set => SetValue(c_widthpx, value); }

        public float atHeightPt { get => ValueFlt(c_heightpt); private set => SetValue(c_heightpt, value); }
        public float atWidthPt { get => ValueFlt(c_widthpt); private set => SetValue(c_widthpt, value); }

        public int atSlidePFile { get => ValueInt(c_sldperfl); private set => SetValue(c_sldperfl, value); }

        public string atFullPath {
            get => ValueStr(c_fullpath);
            private set => SetValue(c_fullpath, value);
        }
        public string atFilePath {
            get => ValueStr(c_filepath);
            private set => SetValue(c_filepath, value);
        }
        public string atTmpPath {
            get => ValueStr(c_tmppath);
            private set => SetValue(c_tmppath, value);
        }
        public string atFileName {
            get => ValueStr(c_filename);
            private set => SetValue(c_filename, value);
        }

        /// <summary>
        /// Path of an XML file named after the source and placed in the temp folder; it is held in
        /// memory only, not as an attribute.
        /// </summary>
        internal string atFileXml { get; private set; }

        /// <summary>
        /// Set by Init; ExportPptx and RenderPptx call it directly, so Init must come first.
        /// </summary>
        private RawProgressAsync ndProgressAsync { get; set; }

        /// <summary>
        /// The file constructor builds this index from stored slide nodes keyed by Id; the other
        /// constructors start it empty.
        /// </summary>
        private SectorNode scPPTXSlide { get; set; }
        // Methods ...
        #region Render ...
        internal double FactorW() => atWidthPx / atWidthPt;
        internal double FactorH() => atHeightPx / atHeightPt;
        /// <summary>
        /// Render slides to XAML canvases...
        /// </summary>
        internal async Task<bool> RenderPptx() {
            bool retValue = false;
            int Counter = 0;

            try {
                var arNode = scPPTXSlide.ArrayOf<NodePPTXSlide>();
                foreach (var item in arNode) {
                    XamlCanvas objCanvas = new XamlCanvas();
                    // The assignment is also the result, so an empty slide list returns false and
                    // a failing canvas ends the loop with false.
                    if (!(retValue = await objCanvas.SlideToCanvas(item))) { break; }
                    var objEvent = new PPTXCommand(hcActPPTX.SlideDone);
                    objEvent.atParamString = objCanvas.atNodeContent;
                    // With 5 slides, the third event reads "slide: 3" with value 3 and maximum 5.
                    objEvent.atMessageAsync = "slide: " + (++Counter).ToString();
                    objEvent.atValueAsync = Counter;
                    objEvent.atValueMaxAsync = arNode.Length;
                    ndProgressAsync.ProgressUpdate(objEvent);
                }
            }
            catch (Exception E) {
                InteropRoot.ShowException(E, Name, "RenderPptx");
            }
            return retValue;
        }

        private async Task<bool> ExportSlide(string parFileName, int parSlideNum) {
            bool retValue = false;
            try {
                // Each call opens a fresh Spire wrapper on one deck piece; the slide and shape
                // nodes from every call build up in this same sector.
                var objPptx = await RawSpirePptx.CreateAsync(this);
                objPptx.OpenPptx(parFileName);
                var strFilename = GearPath.FileName(parFileName);
                // Removing the extension from the bare name turns deck_1.pptx into the image
                // prefix deck_1_.
                strFilename = strFilename.Replace(GearPath.FileExtension(parFileName), "");
                // parSlideNum is the number of slides before this piece, so image names carry
                // slide numbers for the whole deck.
                retValue = await objPptx.ExportImage(atTmpPath, strFilename + "_", parSlideNum);
            }
            catch (Exception E) {
                InteropRoot.ShowException(E, Name, "ExportSlide");
            }
            return retValue;
        }
        public async Task<bool> ExportPptx() {
            bool retValue = false;
            int Counter = 0;
            string strFileName, strFileExt, strName, strTmp;
            RawIndex objIndex;

            try {
                strFileName = atFullPath;

                // The full deck is opened through OpenXml only to count its slides and extract its
                // fonts to the temp folder, and it is closed before any copy is made.
                var objXmlPptx = await OpenXmlPPTX.CreateAsync(strFileName);
                PPTXCommand objEvent = new PPTXCommand(hcActPPTX.PresentationOpen);
                objEvent.atPresentationName = strFileName;
                ndProgressAsync.ProgressUpdate(objEvent);
                strFileExt = GearPath.FileExtension(strFileName);
                strName = GearPath.FileName(strFileName).Replace(strFileExt, "");
                int iSlide = objXmlPptx.ArraySlide().Length;
                objXmlPptx.ExportFont(atTmpPath);
                objXmlPptx.Close();

                // Rounds up: 23 slides at 10 per file gives 2 by integer division plus 1 for the
                // remainder, so 3 copies. atSlidePFile must be above zero.
                double iFiles = (iSlide / atSlidePFile);
                if ((iSlide % atSlidePFile) > 0) { iFiles += 1; }

                objIndex = await RawIndex.CreateAsync();
                ndProgressAsync.SetMaxValue((int)iFiles);
                for (Counter = 0; Counter < iFiles; Counter++) {
                    // Copies are named after the source plus "_" and the pass number, so deck.pptx
                    // yields deck_0.pptx, deck_1.pptx and so on in the temp folder.
                    strTmp = GearPath.Combine(atTmpPath, strName + "_" + Counter.ToString() + strFileExt);
                    objIndex.Add(strTmp);
                    ndProgressAsync.ActMessage("temporary file..." + objIndex.ndCount, Counter);
                    GearPath.CopyFile(strFileName, strTmp);

                    // From the second pass on, the previous copy has the range from atSlidePFile
                    // removed and the new copy loses the range 0 to atSlidePFile - 1, and then the
                    // previous copy is exported. The source deck itself is only copied, since
                    // trimming starts when strFileName already names copy 0. For 23 slides at 10
                    // per file, pass 1 exports copy 0 at offset 0, and pass 2 exports copy 1 at
                    // offset 10, then copy 2 at offset 20.
                    if (Counter > 0) {
                        if (!await RemoveRange(strFileName, atSlidePFile, -1)) { break; }
                        if (!await RemoveRange(strTmp, 0, atSlidePFile - 1)) { break; }
                        await ExportSlide(strFileName, (Counter - 1) * atSlidePFile);
                    }
                    // The last copy has no later pass to trim and export it, so it is exported
                    // here; a deck of one file is exported on the first pass.
                    if (Counter == iFiles - 1) {
                        await ExportSlide(strTmp, (Counter) * atSlidePFile);
                    }
                    strFileName = strTmp;
                }
                // SetFiles returns true, so the result is true once the loop ends without an
                // exception, whatever the exports returned.
                retValue = SetFiles(objIndex.ArrayOf<string>());
            }
            catch (Exception E) {
                InteropRoot.ShowException(E, Name, "ExportPptx");
            }
            return retValue;
        }

        private async Task<bool> RemoveRange(string parFileName, int parSlideIni, int parSlideEnd) {
            // Opens, trims and closes the file in one step; it yields false only when one of these
            // calls throws.
            bool retValue = false;
            try {
                var objXmlPptx = await OpenXmlPPTX.CreateAsync(parFileName);
                objXmlPptx.RemoveRange(parSlideIni, parSlideEnd);
                objXmlPptx.Close();
                retValue = await GearAsync.WaitBool(true);
            }
            catch (Exception E) {
                InteropRoot.ShowException(E, Name, "RemoveRange");
            }
            return retValue;
        }

        public bool SetFiles(string[] parFiles) {
            arFile = parFiles;
            return true;
        }
        #endregion
        // Methods ...
        public NodePPTXSlide Add(int parID, string parName, string parTitle) {
            NodePPTXSlide retValue;
            try {
                // The slide node is appended to the XML tree and indexed under the next sequential
                // key; any exception makes the method return null.
                retValue = NodeCreate<NodePPTXSlide>(NodePPTXSlide.c_node);
                retValue.atID = parID;
                retValue.atName = parName;
                retValue.atTitle = parTitle;

                NodeAdd(retValue);
                scPPTXSlide.Add(scPPTXSlide.SequentialKey(), retValue);

            }
            catch (Exception E) {
                retValue = null;
                InteropRoot.ShowException(E, Name, "Add");
            }
            return retValue;
        }

        internal bool SetInfo(bool parEmbedTTF, float[] parSizePt, float[] parSizePx) {
            bool retValue = false;
            try {
                // Index 0 holds the width and index 1 the height in both arrays, as PptxInfo
                // builds them; a shorter array throws, is reported, and makes the method return
                // false.
                atEmbedTTF = parEmbedTTF;
                atWidthPt = parSizePt[0];
                atHeightPt = parSizePt[1];
                atWidthPx = parSizePx[0];
                atHeightPx = parSizePx[1];
                retValue = true;
            }
            catch (Exception E) {
                InteropRoot.ShowException(E, Name, "SetInfo");
            }
            return retValue;
        }

        internal async Task<bool> Init(RawProgressAsync parProgressAsync, string parSource, int parSlidesPFile) {
            bool retValue = false;

            try {
                ndProgressAsync = parProgressAsync;
                atFileName = GearPath.FileName(parSource);
                // For a source ending in deck.pptx, atFileXml becomes deck.xml inside atTmpPath,
                // which must already be set, since Init does not set it.
                atFileXml = GearPath.ChangeExtension(atFileName, "xml");
                atFileXml = GearPath.Combine(atTmpPath, atFileXml);
                atFullPath = parSource;
                // The folder is the source path with the file name replaced away, so it keeps the
                // trailing separator.
                atFilePath = parSource.Replace(atFileName, "");

                atSlidePFile = parSlidesPFile;
                retValue = await GearAsync.WaitBool(true);
            }
            catch (Exception E) {
                InteropRoot.ShowException(E, Name, "Init");
            }
            return retValue;
        }
        // Constructores ...
        #region Constructor
        public SectorPPTXFile(string parFileName) : base(parFileName, Model_Const.sollalix_NodeType.XmlFileOpen) {
            // Opening from a file rebuilds the slide index from the stored slide nodes, keyed by
            // their Id.
            scPPTXSlide = SectorOf<NodePPTXSlide>(NodePPTXSlide.c_node, NodePPTXSlide.c_id);
        }
        public SectorPPTXFile(SectorOrigin parOrigin) : base(parOrigin) {
            scPPTXSlide = new SectorNode();
        }
        public SectorPPTXFile() : base(c_sector, Model_Const.sollalix_NodeType.XmlNodeName) {
            scPPTXSlide = new SectorNode();
        }

        public override void Close() {
            // Releases the progress sink and closes the slide index before the base node closes.
            ndProgressAsync = null;
            scPPTXSlide?.Close();
            scPPTXSlide = null;
            base.Close();
        }
        #endregion
    }
}
