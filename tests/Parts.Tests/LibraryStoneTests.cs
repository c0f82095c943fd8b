using System.Linq;
using HyperBook.Common;
using HyperLibrary.Atom;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Model_AppXml;
using Xunit;
using static TestSupport;

namespace Parts.Tests
{
    /// <summary>
    /// The library's finding aid read up to a cover's origin entry, and the names the library and
    /// stone scenes look up in their shipped applications.
    /// </summary>
    public class LibraryStoneTests
    {
        private static FileApplication App(string parAppXml)
        {
            return new FileApplication(RepoFile("002_HyperLibrary", "data", "Library", parAppXml), true);
        }

        /// <summary>
        /// A local AtoM finding aid whose eadid names its site by one host and whose component's
        /// image link names another. On the origin the dialog builds from the shipped import
        /// template (FlatDialog.OriginApp), the component's cover becomes an entry, its link pointed
        /// at the site of the eadid (NodeEadId.ImageUrl) and named by its file.
        /// </summary>
        [Fact]
        public void FindingAid_CoverFromTheSiteOfItsEadId()
        {
            string sFile = TestSupport.TempFile(".xml", @"<ead xmlns=""urn:isbn:1-931666-22-9""><eadheader><eadid url=""http://archive.test/index.php/fonds-1"">F1</eadid></eadheader>
<archdesc level=""fonds""><dsc><c level=""item""><did><dao href=""http://localhost/uploads/r/letter.jpg""/></did></c></dsc></archdesc></ead>");
            AtomEadDoc ndDoc = new AtomEadDoc(sFile);
            FlatDialog ndDialog = new FlatDialog(null, null);
            Assert.True(ndDialog.OriginApp<BookOrigin>(App("HyperLibrary.xml").scInterface["SectorImport"], sFile));

            NodeDid ndDid = ndDoc.ndArchDesc.ndDsc.ArrayNode()[0].ndDid;
            Assert.True(ndDoc.ndHeader.ndEadId.ImageUrl(ndDid));
            BookNodeData ndCover = ((BookOrigin)ndDialog.scOrigin).Add(ndDid.ndDao.atHref, ndDid);
            Assert.Equal("letter.jpg", ndCover.atFileName);
            Assert.Equal("http://archive.test/uploads/r/letter.jpg", ndCover.atDownFrom);
        }

        /// <summary>
        /// The names the library and stone dialogs, toolbars and scene menus look up, shipped in
        /// the interfaces (as the markup text the render reads) and menus of their applications.
        /// </summary>
        [Fact]
        public void ShippedApplications_HoldWhatTheDialogsAndToolbarLookUp()
        {
            void Names(FileApplication parApp, string parInterface, params string[] parName)
            {
                string sMarkup = parApp.scInterface[parInterface].atContent;
                foreach (string sName in parName) Assert.Contains("Name=\"" + sName + "\"", sMarkup);
            }
            FileApplication ndLibrary = App("HyperLibrary.xml");
            Names(ndLibrary, "FlatStartSession", "PromptUrl", "FlatRight", "txtUrl", "lblGO");

            FileApplication ndStone = App("HyperStone.xml");
            Names(ndStone, "FlatStartSession", "PromptUrl", "SlabConfig", "FlatRight", "txtUrl", "lblGO");
            Names(ndStone, "FlatSlabConfig", "ActFolderSource", "ActFolderDest", "SlabConfigOK");
            foreach (FileApplication ndApp in new[] { ndLibrary, ndStone })
            {
                Names(ndApp, "FlatSceneMenu", "FlatMenuLeft", "ActExport", "FlatMenuArea");
                Names(ndApp, "FlatExport", "txtPath", "txtFilename", "txtFile_0", "txtFile_5", "ActPdfOK", "ActImgOK");
                Assert.Subset(ndApp.scMenu.GetMenuOptions("bar01").Select(n => n.atName).ToHashSet(), new[] { "BurgerMenu", "tbarCriteriaResult" }.ToHashSet());
            }
        }
    }
}
