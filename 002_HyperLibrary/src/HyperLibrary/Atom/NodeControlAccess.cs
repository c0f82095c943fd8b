/*
 * Wraps a "controlaccess" element and keeps its "name", "genreform" and "subject" children as
 * typed wrappers, resolved with GetOrAdd in the constructor in that order. Close releases all
 * three.
 */
using SOLLALIX.Model_AppXml;

namespace HyperLibrary.Atom
{
    public class NodeControlAccess : RawXml
    {
        #region StringConst

        const string Name = nameof(NodeControlAccess);
        internal const string c_node = "controlaccess";

        private const string c_ndname = "name";
        private const string c_ndgenreform = "genreform";
        private const string c_ndsubject = "subject";
        #endregion StringConst

        #region FieldProperty

        public NodeName ndName { get; private set; }

        public NodeGenreform ndGenreForm { get; private set; }

        public NodeSubject ndSubject { get; private set; }
        #endregion FieldProperty

        #region MethodOverrideable

        #endregion MethodOverrideable

        #region MethodPublic

        public void Close()
        {
            // All three children are closed before any reference is cleared. On a second call
            // every field is already null, so each ?. skips its child and nothing is closed twice.
            ndName?.Close();
            ndGenreForm?.Close();
            ndSubject?.Close();
            ndName = null;
            ndGenreForm = null;
            ndSubject = null;
        }
        #endregion MethodbPublic
        #region MethodPrivate

        #endregion MethodPrivate

        #region ClassConstructor
        public NodeControlAccess(RawXml parXml) : base(parXml)
        {
            ndName = GetOrAdd<NodeName>(c_ndname);
            ndGenreForm = GetOrAdd<NodeGenreform>(c_ndgenreform);
            ndSubject = GetOrAdd<NodeSubject>(c_ndsubject);
        }
        #endregion ClassConstructor
    }
}
