/*
 * User entries keyed by id, plus a second SectorNode that caches each user's loaded FileUser under
 * the same key. Load opens a user's file once, through that NodeUser entry's own Load, and returns
 * the cached object on later calls. Close closes both collections.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Xml
{
    public class SectorUser : RawXml
    {
        #region declaration

        const string Name = "SectorUser";
        private SectorNode scUser;

        // loaded file
        private SectorNode scUserFile;

        // attribute
        private const string c_node = "NodeUser";
        private const string c_id = "id";
        internal const string c_sector = "SectorUser";

        #endregion
        #region property

        public NodeUser this[int index]
        {
            get { return scUser.ValueAs<NodeUser>(index); }
        }

        public NodeUser this[string key]
        {
            get { return scUser.ValueAs<NodeUser>(key); }
        }

        #endregion
        #region public 

        internal FileUser Load(string parUser, string parPath)
        {
            FileUser xmlRet;

            try
            {
                // The first request for a user copies or opens its file and stores the result;
                // later requests go straight to the cache.
                if (!scUserFile.ExistKey(parUser))
                { ((RawKeyValue)scUserFile).Add(parUser, this[parUser].Load(parPath)); }

                xmlRet = scUserFile.ValueAs<FileUser>(parUser);

                // The location sector is re-initialised on every call, cached or not; a null
                // result skips it.
                xmlRet?.scLocation.Init();
            }
            catch (Exception err)
            {
                // Any exception is reported and yields null rather than propagating.
                xmlRet = null;
                GearModelCore.ShowException(err, Name, nameof(Load));
            }

            return xmlRet;
        }

        public SectorUser(RawXml parRawXml) : base(parRawXml) 
        {
            scUser = this.SectorOf<NodeUser>(c_node, c_id);
            scUserFile = new SectorNode();
        }

        public override void Close()
        {
            scUser?.Close();
            scUser = null;

            scUserFile?.Close();
            scUserFile = null;

            base.Close();
        }

        #endregion
    }
}
