/*
 * One user entry naming a template user file; Load copies that template into a target folder on
 * first use and opens the copy as a FileUser.
 */
using System;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Model_Xml
{
    public class NodeUser : RawXml
    {
        #region declaration

        const string Name = "NodeUser";

        // attribute
        protected internal const string c_id = "id";
        protected internal const string c_filename = "FileName";
        protected internal const string c_node = "NodeUser";  // node class

        #endregion
        #region public

        public string atId
        {
            get { return ValueStr(c_id); }
            set { SetValue(c_id, value); }
        }

        public string atFileName
        {
            get { return ValueStr(c_filename); }
            set { SetValue(c_filename, value); }
        }

        public FileUser Load(string parPath)
        {
            string sFile;
            FileUser xmlRet;

            try
            {
                // Only the template's file name is kept, e.g. FileName "templates/user.xml" with
                // parPath "roaming" gives roaming/user.xml.
                sFile = GearPath.FileName(atFileName);
                sFile = GearPath.Combine(parPath, sFile);

                if (!GearPath.FileExists(sFile))   // not exists -> copy from template 
                {   // copy file  
                    GearPath.CopyFile(GearPath.FullPath(atFileName), sFile);   
                }

                // FileName is rewritten to point at the copy, so a later Load with the same folder
                // finds the existing file and copies nothing; failures are reported and return
                // null.
                atFileName = sFile;
                xmlRet = new FileUser(sFile);
            }
            catch (Exception err)
            {
                xmlRet = null;
                GearModelCore.ShowException(err, Name, nameof(Load));
            }

            return xmlRet;
        }

        public NodeUser(RawXml parRawXml) : base(parRawXml) { }

        #endregion
    }
}
