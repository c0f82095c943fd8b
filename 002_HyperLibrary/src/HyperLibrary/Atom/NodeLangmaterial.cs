/*
 * Wraps a "langmaterial" element. Its "encodinganalog" attribute goes through ValueStr and
 * SetValue, and its "language" child is held as a NodeLanguage resolved with GetOrAdd when the
 * wrapper is built.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeLangmaterial : RawXml
    {
        #region StringConst

        private const string Name = nameof(NodeLangmaterial);
        internal const string c_node = "langmaterial";

        private const string c_atencodinganalog = "encodinganalog";
        private const string c_ndlanguage = "language";
        #endregion StringConst

        #region FieldProperty

        public string atEncodinganalog
        { get => ValueStr(c_atencodinganalog); set => SetValue(c_atencodinganalog, value); }

        public NodeLanguage ndLanguage { get; private set; }

        #endregion FieldProperty

        #region MethodOverrideable

        #endregion MethodOverrideable

        #region MethodPublic

        /// <summary>
        /// Releases the language child and then forgets it, so ndLanguage is null afterwards and
        /// later reads must allow for that.
        /// </summary>
        public void Close()
        {
            ndLanguage?.Close();
            ndLanguage = null;
        }
        #endregion MethodbPublic

        #region MethodPrivate

        #endregion MethodPrivate

        #region ClassConstructor
        public NodeLangmaterial(RawXml parXml) : base(parXml)
        { ndLanguage = GetOrAdd<NodeLanguage>(c_ndlanguage); }
        #endregion ClassConstructor
    }
}
