/*
 * Fills the face-table row for a face built from a node. ImgContent first lets the node set the
 * face's properties, then TableContent saves a row linked to the current file and copies the row's
 * primary key back onto the face.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;

using HyperBook.Common;

using HyperLibrary.Atom;

using System;

namespace HyperLibrary
{
    internal class SceneFace : CommonFace
    {
        private new const string Name = nameof(SceneFace);

        internal bool TableContent(BookNodeData parNodeData)
        {
            bool retValue = false;
            try
            {
                // With as, a node whose extra XML is not a NodeDid gives null here; the later
                // ndRoot access throws, the catch reports it, and the result is false.
                NodeDid nodeDid = parNodeData.ndExtraXml as NodeDid;
                RowFace faceRow;
                faceRow = ndTableFace.CreateRow();
                faceRow.atFKeyFile = ndTableFile.atCurrentPKey;
                var fileName = parNodeData.atFileName;
                // For a link, GearAux.SplitLast with "/" shortens the name before it becomes the
                // page id.
                if (fileName.StartsWith("http")) { fileName = GearAux.SplitLast(fileName, "/"); }
                faceRow.atPageId = fileName;
                faceRow.atComment = "";
                // Scope content is taken from a NodeC or NodeEadArchDesc root; any other root
                // leaves atContent as CreateRow made it.
                if (nodeDid.ndRoot is NodeC nodeC)
                { faceRow.atContent = nodeC.ndScopeContent.atXmlContent;}
                else if (nodeDid.ndRoot is NodeEadArchDesc nodeEad)
                { faceRow.atContent = nodeEad.ndScopeContent.atXmlContent; }
                var primKey = ndTableFace.scPrimaryKey.atPKeyName;
                if (retValue = faceRow.SaveRow()) { SetValue(primKey, faceRow.ValueStr(primKey)); }
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(TableContent)); }
            return retValue;
        }
        public override bool ImgContent(BookNodeData parNodeData)
        {
            bool retValue = false;
            try
            {
                // TableContent runs only when FaceProperties accepts this face, so no row is saved
                // for a node that fails there.
                if (parNodeData.FaceProperties(this)) { retValue = TableContent(parNodeData); }
            }
            catch (Exception ex)
            { ndScreen.ShowException(ex, Name, nameof(ImgContent)); }
            return retValue;
        }
        public SceneFace(RawXml parXml) : base(parXml) {}
    }
}
