using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Interop_Core
{
    /// <summary>
    /// An interop section (such as SectorJoystick) whose child nodes are named by their id.
    /// </summary>
    public class RawXmlSect : RawXml
    {
        private const string Name = "RawXmlSect";

        public string atSectionName => atNodeName;

        /// <summary>
        /// The id of the child node named parKey; empty when the section has none.
        /// </summary>
        public string GetCtrlValue(string parKey)
        {
            return FindByKey("id", parKey)?.ValueStr("id") ?? "";
        }

        public RawXmlSect(RawXml parXml) : base(parXml) { }
    }
}
