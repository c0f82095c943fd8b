/*
 * Book-specific wrappers over the sector source-data model: BookOrigin holds a BookSourceData,
 * which holds BookNodeData entries, and each level casts its root or container back to the book
 * types. Nodes map their MIME type to a file kind and copy display settings onto a face.
 * BookOrigin adds nodes from image URLs, records where each node's file is fetched from and
 * stored, and resolves a file name to a node with fallbacks.
 */
using System;
using SOLLALIX.Model_Xml;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Cube_3D;
using SOLLALIX.Model_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Platform_3D;
using SOLLALIX.Model_Const;
namespace HyperBook.Common
{
    public class BookNodeData : NodeSourceData
    {

        private const string Name = "BookNodeData";

        internal BookSourceData scDataSource
        {
            get
            {
                // The cast throws InvalidCastException if the root is another type; scOrigin
                // relies on it too.
                return (BookSourceData)ndRoot;
            }
        }

        internal BookOrigin scOrigin
        {
            get
            {
                return scDataSource.scOrigin;
            }
        }

        internal RawXml ndExtraXml { get; set; }


        internal sollalix_FileType GetFileType()
        {
            // Only JPEG, PNG, PDF and PPTX MIME types are recognised; any other value, including
            // null, gives None.
            switch (atMime)
            {
                case "image/jpeg":
                case "image/png":
                    return sollalix_FileType.Img;
                case "application/pdf":
                    return sollalix_FileType.Pdf;
                case "application/vnd.openxmlformats-officedocument.presentationml.presentation":
                    return sollalix_FileType.Pptx;
            }
            return sollalix_FileType.None;
        }

        internal bool FaceProperties(DiceFace parFace)
        {
            bool bRetVal = false;
            try
            {
                // Keep-aspect, fill colour and opacity are copied straight from the node; the
                // result is true unless a setter throws.
                parFace.atKeepAspect = atKeepAspect;
                parFace.atFillColor = atFaceColor;
                parFace.atOpacity = atFaceOpacity;
                bRetVal = true;
            }
            catch (Exception)
            {
                throw;
            }
            return bRetVal;
        }

        public override NodeSourceData Duplicate()
        {
            return base.Duplicate<BookNodeData>();
        }

        public BookNodeData(RawXml parXml) : base(parXml)
        {
        }

        public BookNodeData(string parContent) : base(parContent, sollalix_NodeType.XmlContent)
        {
        }


        public BookNodeData() { }
    }



    public class BookSourceData : SectorSourceData
    {

        private const string Name = "BookSourceData";


        public BookNodeData this[int index]
        {
            get
            {
                return scSourceData.ValueAs<BookNodeData>(index);
            }
        }

        public BookNodeData this[string key]
        {
            get
            {
                return scSourceData.ValueAs<BookNodeData>(key);
            }
        }

        internal BookOrigin scOrigin
        {
            get
            {
                return (BookOrigin)ndRoot;
            }
        }

        public BookNodeData[] ArrayNode()
        {
            return scSourceData.ArrayOf<BookNodeData>();
        }

        public BookSourceData(RawXml parXml)
            : base(parXml, false)
        {
            InitSourceData<BookNodeData>();
        }
    }

    public class BookOrigin : SectorOrigin
    {

        const string Name = "BookOrigin";

        #region interface

        public BookNodeData this[int index]
        {
            get
            {
                return scSourceData[index];
            }
        }

        public BookNodeData this[string key]
        {
            get
            {
                return scSourceData[key];
            }
        }

        /// <summary>
        /// True only when the engine is Office; None and GemBox both give false.
        /// </summary>
        internal bool atUseOffice { get { return atPPTXEngine == EnumPPTXEngine.Office; } }

        internal EnumPPTXEngine atPPTXEngine { get; set; }
        #endregion
        #region buil-in


        BookSourceData scSourceData
        {
            get
            {
                return (BookSourceData)base.scSourceData;
            }
        }
        #endregion



        #region public methods



        internal BookNodeData Add(string parImgUrl, RawXml parExtraXml)
        {
            BookNodeData bnReturn;
            try
            {
                // The extra XML is attached after the node is added and its download info set.
                bnReturn = Add(parImgUrl);
                bnReturn.ndExtraXml = parExtraXml;
            }
            catch (Exception)
            {
                throw;
            }
            return bnReturn;
        }

        internal BookNodeData Add(string parImgUrl)
        {
            string strFileName = GearPath.FileName(parImgUrl);
            BookNodeData bnReturn;
            try
            {
                // The MIME type passed is image/png for every URL added this way, whatever its
                // extension.
                bnReturn = (BookNodeData)base.Add(parImgUrl, "image/png");
                // The local copy goes under the temporary path, named from the URL's file name
                // through ValidLocalName.
                bnReturn.DownloadInfo(parImgUrl, GearPath.Combine(atTmpPath, bnReturn.ValidLocalName(strFileName)));
            }
            catch (Exception)
            {
                throw;
            }
            return bnReturn;
        }

        public bool DownloadInfo(string parOriginUrl, string parTmpPath)
        {
            bool bRetVal = false;
            try
            {
                // A blank origin URL falls back to the origin folder.
                if (string.IsNullOrWhiteSpace(parOriginUrl))
                    parOriginUrl = this.atOriginFolder;


                var arNodes = scSourceData.ArrayNode();
                foreach (NodeSourceData nsNode in arNodes)
                {
                    // Source and target are built per node by plain concatenation and path
                    // combining: origin "folder/" and file "a.png" give "folder/a.png", so the
                    // origin must end with its separator. The loop stops at the first node that
                    // fails, and an empty node list returns false.
                    if (!(bRetVal = nsNode.DownloadInfo(
                        parOriginUrl + nsNode.atFileName,
                        GearPath.Combine(parTmpPath, nsNode.atFileName))))
                        break;

                }
            }
            catch (Exception)
            {
                throw;
            }
            return bRetVal;
        }
        public BookNodeData[] ArrayNode()
        {
            return scSourceData.ArrayNode();
        }

        internal BookNodeData GetSourceData(string parFileName)
        {
            BookNodeData ndReturn;
            try
            {
                // Any directory part is stripped before the key lookup.
                parFileName = GearPath.FileName(parFileName);
                ndReturn = this[parFileName];
                // Unknown names fall back to the first node, then to a new empty node, so a lookup
                // that does not throw never returns null.
                if (ndReturn == null)
                {
                    ndReturn = this[0];
                    if (ndReturn == null)
                        ndReturn = new BookNodeData();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return ndReturn;
        }

        public BookOrigin(RawXml parXml)
            : base(parXml, false)
        {
            // The origin's source data is created as BookSourceData, which the private
            // scSourceData cast depends on.
            InitSourceData<BookSourceData>();
        }

        #endregion
    }

    
    internal static class GearCommonScene
    {
        const string Name = "GearCommonScene";

        /// <summary>
        /// The extension check is done by GearAux.sollalixEndsWith on the URL string.
        /// </summary>
        internal static bool IsAutoDownloadExt(string parUrl)
        {
            // PPTX and other extensions are not in the list, so such URLs fail this test.
            return GearAux.sollalixEndsWith(parUrl, new string[] { ".pdf", ".mp4", ".jpg", ".jpeg", ".png", ".gif" });
        }

    }

    internal enum EnumPPTXEngine
    {
        None = 0,
        GemBox = 1,
        Office = 2
    }


}
