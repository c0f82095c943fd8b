/*
 * Typed view over one NodeEdgeUrl XML element, exposing its id, Title, Image and ServerUrl
 * attributes as strings read with ValueStr and written with SetValue; nothing is parsed or
 * checked.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Model_Xml
{
    public class NodeEdgeUrl : RawXml
    {
        #region declaration

        const string Name = "NodeEdgeUrl";

        // attribute
        protected internal const string c_node = "NodeEdgeUrl";  // node class
        /// <summary>
        /// SectorEdgeUrl keys these elements by "id" and selects them by the "NodeEdgeUrl" element
        /// name through its own copies of these values, which must stay equal.
        /// </summary>
        protected internal const string c_id = "id";

        const string c_serverurl = "ServerUrl"; // relative path 
        const string c_image = "Image";
        const string c_title = "Title"; // caption  

        #endregion
        #region public

        public string atId
        {
            get { return ValueStr(c_id); }
            set { SetValue(c_id, value); }
        }

        public string atTitle
        {
            get { return ValueStr(c_title); }
            set { SetValue(c_title, value); }
        }

        public string atImage
        {
            get { return ValueStr(c_image); }
            set { SetValue(c_image, value); }
        }

        public string atServerUrl
        {
            get { return ValueStr(c_serverurl); }
            set { SetValue(c_serverurl, value); }
        }

        public NodeEdgeUrl(RawXml parRawXml) : base(parRawXml) { }

        #endregion
    }
}
