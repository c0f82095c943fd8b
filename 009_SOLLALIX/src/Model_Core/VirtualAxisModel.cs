/*
 * Base model whose virtual hooks do nothing: the string lookup and exception report return empty
 * strings, both EdgeSql factories return null and Init returns true, so real behavior needs a
 * subclass override. It also holds the shared launcher, system colour sector, keyboard and
 * progress references, which Close releases.
 */
using System;
using System.Threading.Tasks;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Platform;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Model_Core
{
    public class VirtualAxisModel
    {
        #region declaration

        const string Name = "VirtualAxisModel";

        #endregion
        #region property

        public bool atHttp { get; protected set; }
        public SectorColor scSystemColor { get; protected set; }
        internal ModelKeyboard ndKeyboard { get; private set; }
        public ActProgressMessage ndActProgress { get; protected set; }
        public FileLauncher scLauncher { get; protected set; }

        #endregion
        #region public 

        /// <summary>
        /// This is the only way to set the keyboard from outside, since its setter is private.
        /// </summary>
        public void SetKeyboard(ModelKeyboard parKeyboard) { ndKeyboard = parKeyboard; }

        public virtual string GetStringTable(string parStringTable, params object[] args) 
        {
            return string.Empty;
        }

        public virtual string ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo) 
        {
            return string.Empty;
        }

        public virtual IEdgeSql CreateEdgeSql(string parConnString, string parFileName, string parRemoteConnId) 
        {
            return null;
        }

        public virtual Task<IEdgeSql> CreateEdgeSqlAsync(string parConnString, string parFileName, string parRemoteConnId) 
        {
            return null;
        }

        public virtual bool Init() 
        {
            return true;
        }

        // close everything
        public virtual void Close()
        {
            // The launcher and colour sector are closed before their references are cleared; the
            // keyboard and progress objects are only dropped, not closed.
            scLauncher?.Close();
            scLauncher = null;

            scSystemColor?.Close();
            scSystemColor = null;

            ndKeyboard = null;
            ndActProgress = null;
        }
       #endregion
    }
}
