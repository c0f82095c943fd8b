/*
 * Component node of a deployment directory, holding an Id and a Guid. SetId writes the Id together
 * with a freshly generated GUID, so each call replaces any earlier Guid.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace LibPlugIn
{
    internal class SectorDeployComponent : RawXml
    {
        private const string Name = "SectorDeployComponent";
        internal const string c_sector = "Component";
        private const string c_guid = "Guid";
        private const string c_id = "Id";

        internal string atId { get { return ValueStr(c_id); } set { SetValue(c_id, value); } }
        internal string atGuid { get { return ValueStr(c_guid); } set { SetValue(c_guid, value); } }

        internal bool SetId(string parId)
        {
            atId = parId;
            atGuid = GearAux.CreateGuid().ToString();

            return true;
        }

        public SectorDeployComponent(RawXml parXml) : base(parXml)
        {
        }
    }
}
