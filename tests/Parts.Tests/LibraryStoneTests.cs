using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using HyperBook.Common;
using HyperLibrary.Atom;
using HyperStone;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using Xunit;

namespace Parts.Tests
{
    /// <summary>
    /// The library's finding aid (a local file and a site's) and the stone's slab set, read as the
    /// dialogs read them, up to what the scene shows: the faces' images, page ids and contents.
    /// </summary>
    public class LibraryStoneTests
    {
        /// <summary>
        /// A site on 127.0.0.1 that serves a finding aid at /index.php/fonds-1;ead?sf_format=xml
        /// and an image at any other path (its bytes are its path).
        /// </summary>
        private sealed class LocalSite : IDisposable
        {
            private readonly HttpListener fwListener = new HttpListener();
            public string atUrl { get; }
            public string atEad { get; set; }

            public LocalSite()
            {
                TcpListener l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                int iPort = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                atUrl = $"http://127.0.0.1:{iPort}/";
                fwListener.Prefixes.Add(atUrl);
                fwListener.Start();
                Task.Run(Serve);
            }

            private async Task Serve()
            {
                while (fwListener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await fwListener.GetContextAsync(); } catch { return; }
                    string sPath = ctx.Request.Url.AbsolutePath;
                    byte[] b = Encoding.UTF8.GetBytes(sPath.EndsWith(";ead") ? atEad : sPath);
                    ctx.Response.ContentLength64 = b.Length;
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            }

            public void Dispose() { fwListener.Stop(); }
        }

        /// <summary>
        /// A small AtoM finding aid: its eadid names the site by 127.0.0.1, its image links name it
        /// by localhost; a letter, and a series holding a photo and a sound.
        /// </summary>
        private static string EadText(string parSite)
        {
            string sLink = parSite.Replace("127.0.0.1", "localhost");
            return $@"<?xml version=""1.0"" encoding=""utf-8""?>
<ead xmlns=""urn:isbn:1-931666-22-9"">
  <eadheader><eadid identifier=""F1"" url=""{parSite}index.php/fonds-1"">F1</eadid></eadheader>
  <archdesc level=""fonds"">
    <did><unittitle>Fonds 1</unittitle></did>
    <dsc type=""combined"">
      <c level=""item""><did><unittitle>Letter</unittitle><dao href=""{sLink}uploads/r/letter.jpg""/></did><scopecontent><p>A letter</p></scopecontent></c>
      <c level=""series""><did><unittitle>Photos</unittitle></did>
        <c level=""item""><did><dao href=""{sLink}uploads/r/photo.png""/></did><scopecontent><p>A photo</p></scopecontent></c>
        <c level=""item""><did><dao href=""{sLink}uploads/r/voice.mp3""/></did></c>
      </c>
    </dsc>
  </archdesc>
</ead>";
        }

        private static FileUser User()
        {
            FileUser ndUser = new FileUser(new RawXml("<LauncherUser/>", sollalix_NodeType.XmlContent));
            ndUser.ProxySettings(new NodeLocation(new RawXml("<NodeLocation id=\"Home\"/>", sollalix_NodeType.XmlContent)));
            return ndUser;
        }

        /// <summary>
        /// The origin as a dialog builds it (FlatDialog.OriginApp, DialogNew.OriginApp): from the
        /// import template the application XML ships, with the temp path.
        /// </summary>
        private static BookOrigin Origin(string parAppXml, string parSource)
        {
            string sTemplate = XDocument.Load(RelationalTests.RepoFile("002_HyperLibrary", "data", "Library", parAppXml))
                .Descendants("NodeInterface").Single(e => (string)e.Attribute("id") == "SectorImport").Value;
            JSonParser ndParse = new JSonParser();
            Assert.True(ndParse.Init(sTemplate));
            BookOrigin scOrigin = ndParse.ParseAttributes<BookOrigin>();
            scOrigin.SourceTemplate(scOrigin[0]);
            scOrigin.Delete(scOrigin[0]);
            Assert.True(scOrigin.DataOrigin(parSource));
            scOrigin.atTmpPath = Directory.CreateTempSubdirectory().FullName;
            return scOrigin;
        }

        private static FileApplication App(string parAppXml)
        {
            return new FileApplication(RelationalTests.RepoFile("002_HyperLibrary", "data", "Library", parAppXml), true);
        }

        /// <summary>
        /// ImportCoverSet and InspectNode: each component's image link, pointed at the site of the
        /// eadid, becomes an origin entry, children before their parent; a component stops reading
        /// its children once the origin passes the application's MaxFaces.
        /// </summary>
        private static void Covers(AtomEadDoc parDoc, BookOrigin parOrigin)
        {
            NodeEadId ndEadId = parDoc.ndHeader.ndEadId;
            int iMaxFaces = App("HyperLibrary.xml").scInterface.atMaxFaces;
            void Inspect(NodeC parNodeC)
            {
                foreach (NodeC ndNode in parNodeC.ArrayNode())
                {
                    Inspect(ndNode);
                    if (iMaxFaces < parOrigin.scSourceData.ndCount - 1) break;
                }
                if (string.IsNullOrWhiteSpace(parNodeC.ndDid.ndDao.atHref)) return;
                ndEadId.ImageUrl(parNodeC.ndDid);
                parOrigin.Add(parNodeC.ndDid.ndDao.atHref, parNodeC.ndDid);
            }
            foreach (NodeC ndNodeC in parDoc.ndArchDesc.ndDsc.ArrayNode()) Inspect(ndNodeC);
        }

        /// <summary>
        /// The content SceneFace.TableContent writes for a face: the scope note of the did's component.
        /// </summary>
        private static string Content(BookNodeData parNode) => ((NodeC)((NodeDid)parNode.ndExtraXml).ndRoot).ndScopeContent.atXmlContent;

        [Fact]
        public async Task FindingAid_LocalFile_CoversFromTheSiteOfItsEadId()
        {
            using LocalSite srv = new LocalSite();
            string sFile = Path.Combine(Directory.CreateTempSubdirectory().FullName, "fonds-1.xml");
            File.WriteAllText(sFile, EadText(srv.atUrl));

            AtomEadDoc ndDoc = new AtomEadDoc(sFile);
            BookOrigin scOrigin = Origin("HyperLibrary.xml", sFile);
            Covers(ndDoc, scOrigin);

            BookNodeData[] arNode = scOrigin.ArrayNode();
            Assert.Equal(new[] { "letter.jpg", "photo.png", "voice.mp3" }, arNode.Select(n => n.atFileName));
            Assert.Equal(srv.atUrl + "uploads/r/letter.jpg", arNode[0].atDownFrom);
            Assert.Contains("A letter", Content(arNode[0]));
            Assert.Contains("A photo", Content(arNode[1]));

            // ImportCoverAsync fetches each cover from its DownloadFrom link.
            EdgeHttp ndEdge = new EdgeHttp(srv.atUrl, "en", User());
            Assert.Equal("/uploads/r/photo.png", GearString.ToUnicodeString(await ndEdge.GetByteArrayAsync(arNode[1].atDownFrom, 1)));
        }

        [Fact]
        public async Task FindingAid_SiteUrl_CoversNamedByTheirLinks()
        {
            using LocalSite srv = new LocalSite();
            srv.atEad = EadText(srv.atUrl);
            string sUrl = srv.atUrl + "index.php/fonds-1;ead?sf_format=xml";

            // GetCoverXmlAsync: the bytes HttpRequestAsync fetches, read as the finding aid.
            EdgeHttp ndEdge = new EdgeHttp(srv.atUrl, "en", User());
            AtomEadDoc ndDoc = new AtomEadDoc(new RawXml(GearString.ToUnicodeString(await ndEdge.GetByteArrayAsync(sUrl, 0d)), sollalix_NodeType.XmlContent));
            BookOrigin scOrigin = Origin("HyperLibrary.xml", sUrl);
            Covers(ndDoc, scOrigin);

            BookNodeData[] arNode = scOrigin.ArrayNode();
            Assert.True(scOrigin.atIsOriginUrl);
            Assert.Equal(srv.atUrl + "uploads/r/letter.jpg", arNode[0].atFileName);
            Assert.Equal(arNode[0].atFileName, arNode[0].atDownFrom);
            Assert.Equal("/uploads/r/letter.jpg", GearString.ToUnicodeString(await ndEdge.GetByteArrayAsync(arNode[0].atDownFrom, 1)));
            Assert.Equal("letter.jpg", GearAux.SplitLast(arNode[0].atFileName, "/"));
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
                Assert.Equal(new[] { "BurgerMenu", "tbarCriteriaResult" }, ndApp.scMenu.GetMenuOptions("bar01").Select(n => n.atName));
            }
        }

        [Fact]
        public async Task SlabSet_ImagesDownloadedWhereTheImageImportReadsThem()
        {
            using LocalSite srv = new LocalSite();
            FileNaturalStone ndSet = new FileNaturalStone(new RawXml($@"<NaturalStone><SectorProduct>
  <NodeProduct pkeyStoneProduct=""granite""><NodeSlab pkeyStoneSlab=""1"" url=""{srv.atUrl}slabs/granite/g1.png""/><NodeSlab pkeyStoneSlab=""2"" url=""{srv.atUrl}slabs/granite/g2.png""/></NodeProduct>
  <NodeProduct pkeyStoneProduct=""marble""><NodeSlab pkeyStoneSlab=""1"" url=""{srv.atUrl}slabs/marble/m1.png""/></NodeProduct>
</SectorProduct></NaturalStone>", sollalix_NodeType.XmlContent));

            // DownloadSlabSet: every slab's image, in order, an origin entry with its link and its
            // file in the temp path.
            string[] arUrl = ndSet.ArrayNode().SelectMany(p => p.ArrayNode()).Select(s => s.atUrl).ToArray();
            Assert.Equal(3, arUrl.Length);
            BookOrigin scOrigin = Origin("HyperStone.xml", arUrl[0]);
            foreach (string sUrl in arUrl) scOrigin.Add(sUrl);

            // GridDownloadAsync downloads DownloadFrom to DownloadTo; ImportImgAsync reads FullFileName.
            EdgeHttp ndEdge = new EdgeHttp(srv.atUrl, "en", User());
            foreach (NodeSourceData ndNode in scOrigin.ArrayNode())
                Assert.True(await ndEdge.DownloadFile(ndNode.atDownFrom, ndNode.atDownTo));
            BookNodeData ndLast = scOrigin.ArrayNode()[2];
            Assert.Equal(ndLast.atDownTo, ndLast.FullFileName());
            Assert.Equal(scOrigin.atTmpPath, Path.GetDirectoryName(ndLast.FullFileName()));
            Assert.Equal("/slabs/marble/m1.png", File.ReadAllText(ndLast.FullFileName()));
        }
    }
}
