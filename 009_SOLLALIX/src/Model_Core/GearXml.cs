using System;
using System.IO;
using System.Xml;

namespace SOLLALIX.Model_Core {
    /// <summary>
    /// Xml Formatting Object
    /// </summary>
    public static class GearXml {
        private const string Name = "GearXml";

        /// <summary>
        /// create new Properties from parsed Key-Value Content
        /// </summary>
        /// <param name="parTextXml">key-value attribute text</param>
        /// <returns>new instance of Properties</returns>
        public static Model_Collection.RawKeyValue ParseKeyValue(string parTextXml) {
            // Any failure while loading or reading attributes yields null, so callers must test
            // for null before use.
            try {
                Model_Collection.RawKeyValue iresult;
                var xmldoc = CreateXmlDoc();

                // rudimentary check on caller' Content
                xmldoc.LoadXml(parTextXml);
                // reflect parsed Content
                iresult = new Model_Collection.RawKeyValue(xmldoc.FirstChild.Attributes);
                return iresult;
            }
            catch (Exception ex) {
                GearModelCore.ShowException(ex, Name, "ParseKeyValue");
                return null;
            }
        }
        /// <summary>
        /// verify unsupported Characters
        /// </summary>
        internal static string VerifyContent(string parContent) {
            // Returns the input unchanged when every character is legal in XML; otherwise
            // XmlConvert throws on the first invalid character.
            return XmlConvert.VerifyXmlChars(parContent);
        }

        /// <summary>
        /// create and/or initialize new RawXml based on
        /// existing Xml File
        /// </summary>
        /// <param name="parFileName">existing filename</param>
        /// <returns></returns>
        public static Model_AppXml.RawXml ParseFile(string parFileName) {
            return ParseFile<Model_AppXml.RawXml>(parFileName);
        }
        /// <summary>
        /// create and/or initialize new RawXml based on
        /// existing Xml File
        /// </summary>
        /// <param name="parFileName">existing filename</param>
        /// <returns></returns>
        public static T ParseFile<T>(string parFileName) {
            // XmlOpenFile returns null when the file cannot be loaded, and that null is passed
            // straight on to CreateRawXml.
            return GearReflection.CreateRawXml<T>(XmlOpenFile(parFileName));
        }

        /// <summary>
        /// create and/or initialize new RawXml based on
        /// existing Xml Node
        /// </summary>
        /// <param name="parContent">existing child-node</param>
        /// <returns></returns>
        public static Model_AppXml.RawXml ParseNodeName(string parContent) {
            // Wraps the text as an empty element, so "Order" becomes "<Order/>"; the text must be
            // a valid element name, or the parse fails and a null node results.
            return ParseContent<Model_AppXml.RawXml>(
                string.Format("<{0}/>", parContent));
        }
        /// <summary>
        /// create and/or initialize new RawXml based on
        /// existing Xml Node
        /// </summary>
        /// <param name="parContent">existing child-node</param>
        /// <returns></returns>
        public static T ParseNodeName<T>(string parContent) {
            // Same wrapping as the non-generic overload, e.g. "Item" becomes "<Item/>".
            return ParseContent<T>(
                string.Format("<{0}/>", parContent));
        }
        /// <summary>
        /// create and/or initialize new RawXml based on
        /// existing single Line Xml Content
        /// </summary>
        /// <param name="parContent">existing single line</param>
        /// <returns></returns>
        public static Model_AppXml.RawXml ParseContent(string parContent) {
            return ParseContent<Model_AppXml.RawXml>(parContent);
        }
        /// <summary>
        /// create and/or initialize new RawXml based on
        /// existing single Line Xml Content with unique type.
        /// </summary>
        /// <param name="parContent">existing single line</param>
        /// <returns></returns>
        public static T ParseContent<T>(string parContent) {
            // XmlNodeContent returns null on malformed input, and that null reaches CreateRawXml
            // unchanged.
            return GearReflection.CreateRawXml<T>(XmlNodeContent(parContent));
        }
        /// <summary>
        /// create and/or initialize new RawXml based on
        /// existing Xml Stream Content
        /// </summary>
        /// <param name="parStream">existing input stream</param>
        /// <returns></returns>
        public static Model_AppXml.RawXml ParseStream(Stream parStream) {
            return ParseStream<Model_AppXml.RawXml>(parStream);
        }
        /// <summary>
        /// create and/or initialize new RawXml based on
        /// existing Xml Stream Content
        /// </summary>
        /// <param name="parStream">existing input stream</param>
        /// <returns></returns>
        public static T ParseStream<T>(Stream parStream) {
            // The stream is read through a new XmlReader; failures inside the reader surface as a
            // null node.
            return GearReflection.CreateRawXml<T>(XmlNodeStream(parStream));
        }
        /// <summary>
        /// create and/or initialize new RawXml based on
        /// existing Xml Reader
        /// </summary>
        /// <param name="parReader">existing xml reader</param>
        /// <returns></returns>
        public static Model_AppXml.RawXml ParseReader(XmlReader parReader) {
            return ParseReader<Model_AppXml.RawXml>(parReader);
        }
        /// <summary>
        /// create and/or initialize new RawXml based on
        /// existing Xml Reader
        /// </summary>
        /// <param name="parReader">existing xml reader</param>
        /// <returns></returns>
        public static T ParseReader<T>(XmlReader parReader) {
            return GearReflection.CreateRawXml<T>(XmlNodeReader(parReader));
        }

        /// <summary>
        /// create new Properties for new Xml File
        /// </summary>
        /// <param name="parRootName">root node name</param>
        /// <returns>new instance of Xml's node</returns>
        public static Model_AppXml.RawXml CreateFile(string parRootName) {
            return CreateFile<Model_AppXml.RawXml>(parRootName);
        }
        /// <summary>
        /// create new Properties for new Xml File
        /// </summary>
        /// <param name="parRootName">root node name</param>
        /// <returns>new instance of Xml's node</returns>
        public static T CreateFile<T>(string parRootName) {
            return GearReflection.CreateRawXml<T>(CreateXmlFile(parRootName));
        }
        /// <summary>
        /// create new Properties for new Xml File
        /// </summary>
        /// <param name="parVersion">xml version: 1.0</param>
        /// <param name="parEncoding">encoding string</param>
        /// <param name="parRootName">root node name</param>
        /// <returns>new instance of Xml's node</returns>
        public static Model_AppXml.RawXml CreateFile(string parVersion,
                string parEncoding, string parRootName) {
            return CreateFile<Model_AppXml.RawXml>(parVersion, parEncoding, parRootName);
        }
        /// <summary>
        /// create new Properties for new Xml File
        /// </summary>
        /// <param name="parVersion">xml version: 1.0</param>
        /// <param name="parEncoding">encoding string</param>
        /// <param name="parRootName">root node name</param>
        /// <returns>new instance of Xml's node</returns>
        public static T CreateFile<T>(string parVersion,
                string parEncoding, string parRootName) {
            // With an empty root name the node passed on is the declaration, not an element.
            return GearReflection.CreateRawXml<T>(
                CreateXmlFile(parVersion, parEncoding, parRootName));
        }

        /// <summary>
        /// Open existing Xml File
        /// </summary>
        /// <param name="parFileName">fime name</param>
        /// <returns>new xml's node</returns>
        internal static XmlNode XmlOpenFile(string parFileName) {
            try {
                XmlNode inode;
                XmlDocument xdoc;

                xdoc = CreateXmlDoc();

                // Load accepts a path or URI; because the resolver is null, external entities and
                // DTDs are not fetched.
                xdoc.Load(parFileName);
                // DocumentElement is the root element, so any declaration, comments or processing
                // instructions in front of it are skipped.
                inode = xdoc.DocumentElement;
                return inode;
            }
            catch (Exception ex) {
                // The file name is passed along so the reported error names the file that failed.
                GearModelCore.ShowException(ex, Name, "XmlOpenFile", parFileName);
                return null;
            }
        }
        /// <summary>
        /// Create XmlNode based on Single line Xml Content
        /// </summary>
        /// <param name="parContent">xml content</param>
        /// <returns></returns>
        internal static XmlNode XmlNodeContent(string parContent) {
            try {
                XmlNode inode;
                XmlDocument xDoc;

                xDoc = CreateXmlDoc();

                // The text must form a complete document with exactly one root element, or LoadXml
                // throws.
                xDoc.LoadXml(parContent);
                inode = xDoc.DocumentElement;
                return inode;
            }
            catch (Exception ex) {
                GearModelCore.ShowException(ex, Name, "XmlNodeContent");
                return null;
            }
        }
        /// <summary>
        /// Create XmlNode based on Stream
        /// </summary>
        /// <param name="parStream">input stream</param>
        /// <returns></returns>
        internal static XmlNode XmlNodeStream(Stream parStream) {
            // This method has no catch of its own; if XmlReader.Create throws, for example on a
            // null stream, the exception reaches the caller, while load errors are caught inside
            // XmlNodeReader.
            // The reader created here is never disposed by this method, so the underlying stream
            // is left open for the caller to manage.
            return XmlNodeReader(XmlReader.Create(parStream));
        }
        /// <summary>
        /// Create XmlNode based on XmlReader
        /// </summary>
        /// <param name="parReader">input XmlReader</param>
        /// <returns></returns>
        internal static XmlNode XmlNodeReader(XmlReader parReader) {
            try {
                XmlNode inode;
                XmlDocument xDoc;

                xDoc = CreateXmlDoc();
                // Reads from the reader's current position to the end, so a reader already moved
                // past the root yields an empty or failing load.
                xDoc.Load(parReader);
                inode = xDoc.DocumentElement;
                return inode;
            }
            catch (Exception ex) {
                GearModelCore.ShowException(ex, Name, "XmlNodeReader");
                return null;
            }
        }
        /// <summary>
        /// create declaration and root node for new xml file
        /// </summary>
        /// <param name="parRootName">Xml's root node</param>
        internal static XmlNode CreateXmlFile(string parRootName) {
            // Defaults to version "1.0" and encoding "utf-8", with no standalone attribute.
            return CreateXmlFile("1.0", "utf-8", parRootName);
        }
        /// <summary>
        /// create declaration and root node for new xml file
        /// </summary>
        /// <param name="parVersion">Xml's Version</param>
        /// <param name="parEncoding">Encoding Type</param>
        /// <param name="parRootName">Xml's root node</param>
        internal static XmlNode CreateXmlFile(
                string parVersion, string parEncoding, string parRootName) {
            try {
                XmlNode irootnode;
                XmlDocument xdoc;
                XmlDeclaration xdecl;

                xdoc = CreateXmlDoc();
                xdecl = xdoc.CreateXmlDeclaration(
                    parVersion, parEncoding, null);
                xdoc.AppendChild(xdecl);
                // A null root name throws here, and the catch returns null.
                if (parRootName.Length > 0) {
                    irootnode = xdoc.CreateElement(parRootName);
                    xdoc.AppendChild(irootnode);
                }
                else {
                    // With no root name the declaration, always child 0 at this point, is returned
                    // in place of an element.
                    irootnode = xdoc.ChildNodes[0];
                }
                return irootnode;
            }
            catch (Exception ex) {
                GearModelCore.ShowException(ex, Name, "CreateXmlFile");
                return null;
            }
        }

        /// <summary>
        /// spawn new instance of XmlDocument
        /// </summary>
        /// <returns></returns>
        private static XmlDocument CreateXmlDoc() {
            // A fresh document for each call, so nodes returned by different calls never share an
            // owner document.
            return new XmlDocument {
                PreserveWhitespace = false,
                XmlResolver = null
            };
        }
        /// <summary>
        /// declaration version utf-8 + extra string
        /// </summary>
        public static string XmlVer1Utf8(string parContent) {
            // The declaration is added directly in front of the content with no line break between
            // them.
            return (XmlVer1Utf8() + parContent);
        }
        /// <summary>
        /// XML Version 1.0 Utf-8 String
        /// </summary>
        public static string XmlVer1Utf8() {
            // Matches the declaration that CreateXmlFile writes by default.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
        }
    }
}
