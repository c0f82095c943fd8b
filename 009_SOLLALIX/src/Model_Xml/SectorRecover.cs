/*
 * XML sector named SectorRecover that adds nothing beyond its base class and constructor.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Xml
{
    public class SectorRecover : RawXml
    {
        const string Name = "SectorRecover";
        internal const string c_sector = "SectorRecover";

        public SectorRecover(RawXml parXml) : base(parXml)
        {
        }
    }
}
