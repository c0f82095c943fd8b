/*
 * Search prompt over book faces that fills each face's content column with text pulled from PDF
 * pages before a filter runs. A FilterSort command calls FillPdfText, which marks non-empty search
 * text with a leading asterisk and calls LoadContent. LoadContent walks the data rack's file table
 * and, for each file not yet text-loaded, calls PdfText to copy page text into the matching face
 * rows, then flags and saves the file. Other commands go straight to ActionPrompt.
 */
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Axis_Flatland.Form;
using SOLLALIX.Cube_3D;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_3D;
using System;
using SOLLALIX.Model_Core;

namespace HyperBook.Common
{
    public class FacePrompt : DicePrompt
    {
        const string Name = "FacePrompt";

        InteractWorkScene ndHyperScene
        {
            get
            {
                return ((TableFace)ndRawTable).ndHyperScene;
            }
        }

        LandScreen ndScreen
        {
            get
            {
                return ndHyperScene.ndScreen;
            }
        }

        RackData rcData
        {
            get
            {
                return ndHyperScene.rcData;
            }
        }


        /// <summary>
        /// Input fields are read through the column constants declared at the end of the class.
        /// </summary>
        string atPKey { get { return scInput.ValueStr(c_pk_face); } }
        string atFKeyFile { get { return scInput.ValueStr(c_fk_file); } }
        string atPageId { get { return scInput.ValueStr(c_hbf_pageid); } }
        string atContent { get { return scInput.ValueStr(c_hbf_Content); } }
        internal string atText
        {
            get
            { return scInput.ValueStr(c_hbf_Text); }
            set
            { scInput.SetValue(c_hbf_Text, value); }
        }

        bool FillPdfText()
        {
            bool bRetVal = false;
            try
            {
                string s = atText;
                // Empty search text needs no PDF text, so the filter proceeds without loading.
                if (s.Length == 0)
                    return true;
                // The asterisk is written back to the input, so "abc" becomes "*abc" while "*abc"
                // stays as is.
                if (!s.StartsWith("*"))
                    s = atText = "*" + s;
                bRetVal = LoadContent();
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "FillPdfText");
            }
            return bRetVal;
        }

        internal bool PdfText(TableFace parTableFace, RowFile parRow)
        {
            bool bRetVal = false;
            SOLLALIX.Interop_PdfPig.RawPdfPig pdfsfImport = null;
            try
            {

                // Non-PDF files count as success, so LoadContent still flags them as text-loaded.
                if (!parRow.IsMime("application/pdf"))
                    return true;

                pdfsfImport = new SOLLALIX.Interop_PdfPig.RawPdfPig();
                pdfsfImport.OpenFile(parRow.FullPath());
                pdfsfImport.ArrayNode();

                SOLLALIX.Interop_PdfPig.RawPdfPage pdfpage;
                bRetVal = true;
                // Faces are those whose foreign key equals the file's key; each face's page id,
                // parsed as an int, indexes the PDF page, and the first failed save stops the loop
                // with false.
                foreach (RowFace ndFace in parTableFace.ndViewer.ArrayNode<RowFace>(TableFace.FKeyWhere(parRow.atPKey)))
                {
                    pdfpage = pdfsfImport[ndFace.atPageId.ParseInt()];
                    ndFace.atContent = pdfpage.PlainText();
                    if (!(bRetVal = ndFace.SaveRow()))
                        break;
                }
            }
            catch (Exception ex)
            {
                bRetVal = false;
                ndScreen.ShowException(ex, Name, "PdfText");
            }
            finally
            {
                // The PDF is closed on every path once it was created, including after an
                // exception.
                if (pdfsfImport != null)
                    pdfsfImport.Close();
            }
            return bRetVal;
        }


        internal bool LoadContent()
        {
            bool bRetVal = false;
            try
            {
                RowFile[] rsFile = rcData.ValueAs<TableFile>(TableFile.c_id).ArrayNode();
                TableFace tfFace = ndRawTable as TableFace;
                foreach (RowFile ndFile in rsFile)
                {
                    // An already-loaded file sets the result to true and is skipped; with no files
                    // at all the result stays false, so FillPdfText reports false and FilterSort
                    // does not prompt.
                    if (!(bRetVal = ndFile.atTextLoaded))
                    {
                        if (!(bRetVal = PdfText(tfFace, ndFile)))
                            break;
                        // The file is flagged only after its pages were saved, so a file whose
                        // text failed to load is tried again on the next call.
                        ndFile.atTextLoaded = true;
                        ndFile.SaveRow();
                    }
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "LoadContent");
            }
            return bRetVal;
        }


        bool FaceExecute(DiceCommand parCommand)
        {
            bool bRetVal = false;
            try
            {
                switch (parCommand.TestAction<hcFormButton>())
                {
                    case hcFormButton.FilterSort:
                        // A failure to load PDF text leaves the result false and skips the prompt
                        // action.
                        if (!FillPdfText())
                            break;
                        bRetVal = ActionPrompt(parCommand);
                        break;
                    case hcFormButton.tbarFormNext:
                    case hcFormButton.tbarFormPrevious:
                        bRetVal = ActionPrompt(parCommand);
                        break;
                    default:
                        bRetVal = ActionPrompt(parCommand);
                        break;
                }
            }
            catch (Exception ex)
            {
                ndScreen.ShowException(ex, Name, "FaceExecute");
            }

            return bRetVal;
        }

        public FacePrompt(TableFace parTable) : base(parTable)
        {
            InitAction(this, this.FaceExecute);
        }



        internal const string c_fk_file = "fk_file";

        internal const string c_pk_face = "pk_face";
        

        internal const string c_hbf_pageid = "hbf_pageid";
        internal const string c_hbf_Content = "hbf_comment";
        internal const string c_hbf_zippath = "hbf_zippath";
        internal const string c_hbf_Text = "hbf_content";
        internal const string c_hbf_Orientation = "hbf_orientation";


    }


}
