using System;
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    /// <summary>
    /// Wraps the EAD dao element: the link (href) to a unit's digital object.
    /// </summary>
    public class NodeDao : RawXml
    {
        const string Name = nameof(NodeDao);
        internal const string c_node = "dao";

        private const string c_athref = "href";

        public string atHref { get => ValueStr(c_athref); set => SetValue(c_athref, value); }

        /// <summary>
        /// The link as a URI; throws when it is not absolute.
        /// </summary>
        public Uri ndHref => new Uri(atHref);

        public NodeDao(RawXml parXml) : base(parXml) { }
    }
}
