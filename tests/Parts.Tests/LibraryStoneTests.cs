using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using HyperLibrary.Atom;
using SOLLALIX.Model_AppXml;
using Xunit;
using static TestSupport;

namespace Parts.Tests
{
    /// <summary>
    /// The library's finding aid read up to a cover's link, and the names the library, stone and
    /// book scenes look up in their shipped applications.
    /// </summary>
    public class LibraryStoneTests
    {
        private static FileApplication App(string parAppXml)
        {
            return new FileApplication(RepoFile("002_HyperLibrary", "data", "Library", parAppXml), true);
        }

        /// <summary>
        /// A local AtoM finding aid whose eadid names its site by one host and whose component's
        /// image link names another: the link is pointed at the site of the eadid
        /// (NodeEadId.ImageUrl), as each cover's entry is made.
        /// </summary>
        [Fact]
        public void FindingAid_CoverFromTheSiteOfItsEadId()
        {
            string sFile = TestSupport.TempFile(".xml", @"<ead xmlns=""urn:isbn:1-931666-22-9""><eadheader><eadid url=""http://archive.test/index.php/fonds-1"">F1</eadid></eadheader>
<archdesc level=""fonds""><dsc><c level=""item""><did><dao href=""http://localhost/uploads/r/letter.jpg""/></did></c>
<c level=""item""><did><dao href=""http://localhost//uploads/r/map.jpg""/></did></c></dsc></archdesc></ead>");
            AtomEadDoc ndDoc = new AtomEadDoc(sFile);

            NodeDid ndDid = ndDoc.ndArchDesc.ndDsc.ArrayNode()[0].ndDid;
            Assert.True(ndDoc.ndHeader.ndEadId.ImageUrl(ndDid));
            Assert.Equal("http://archive.test/uploads/r/letter.jpg", ndDid.ndDao.atHref);
            // A doubled slash in the link keeps the eadid's host too.
            ndDid = ndDoc.ndArchDesc.ndDsc.ArrayNode()[1].ndDid;
            Assert.True(ndDoc.ndHeader.ndEadId.ImageUrl(ndDid));
            Assert.Equal("http://archive.test/uploads/r/map.jpg", ndDid.ndDao.atHref);
        }

        /// <summary>
        /// The names the library, stone and book dialogs, toolbars and scene menus look up in their
        /// shipped applications, in the form the reading code parses: the start session's prompt
        /// and the stone's slab settings; for each, the desktop toolbar bar01 (RackMenu.LoadToolBar),
        /// the scene menu whose tab row FlatTabbed reads as a grid, and the export panel's boxes and
        /// buttons as children of FlatExport (RawPanelKeyValue, the click's source).
        /// </summary>
        [Fact]
        public void ShippedApplications_HoldWhatTheDialogsAndToolbarLookUp()
        {
            XElement Interface(FileApplication parApp, string parId) => XElement.Parse(parApp.scInterface[parId].atContent.Trim());
            void HasNames(IEnumerable<XElement> parElement, params string[] parName) =>
                Assert.Subset(parElement.Select(e => (string)e.Attribute("Name")).ToHashSet(), parName.ToHashSet());

            FileApplication ndLibrary = App("HyperLibrary.xml"), ndStone = App("HyperStone.xml");
            HasNames(Interface(ndLibrary, "FlatStartSession").Descendants(), "PromptUrl", "FlatRight", "txtUrl", "lblGO");
            HasNames(Interface(ndStone, "FlatStartSession").Descendants(), "PromptUrl", "SlabConfig", "FlatRight", "txtUrl", "lblGO");
            HasNames(Interface(ndStone, "FlatSlabConfig").Descendants(), "ActFolderSource", "ActFolderDest", "SlabConfigOK");
            foreach (FileApplication ndApp in new[] { App("HyperBook.xml"), ndLibrary, ndStone })
            {
                XElement ndSceneMenu = Interface(ndApp, "FlatSceneMenu");
                XElement ndMenuLeft = ndSceneMenu.Descendants().Single(e => (string)e.Attribute("Name") == "FlatMenuLeft");
                Assert.Equal("Grid", ndMenuLeft.Name.LocalName);
                Assert.Equal("ActExport", (string)ndMenuLeft.Elements().First(e => !e.Name.LocalName.Contains('.')).Attribute("Name"));
                HasNames(ndSceneMenu.Descendants(), "FlatMenuArea");
                HasNames(Interface(ndApp, "FlatExport").Elements(), new[] { "txtPath", "txtAllNum", "txtFilename", "lblFilename", "ActPdfOK", "ActImgOK" }
                    .Concat(Enumerable.Range(0, 6).SelectMany(i => new[] { "txtFile_" + i, "lblFile_" + i })).ToArray());
                Assert.Subset(ndApp.scMenu.GetMenuOptions("bar01").Select(n => n.atName).ToHashSet(), new[] { "BurgerMenu", "tbarCriteriaResult" }.ToHashSet());
            }
        }
    }
}
