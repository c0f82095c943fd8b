/*
 * A plug-in section whose entries are built as DicePlugIn; both indexers, by position and by key,
 * return them typed as DicePlugIn.
 */
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Cube_AppXml
{
    public class RackPlugIn : SectorPlugIn
    {
        const string Name = "RackPlugIn";

        public new DicePlugIn this[int index] => scPlugIn.ValueAs<DicePlugIn>(index);

        public new DicePlugIn this[string key] => scPlugIn.ValueAs<DicePlugIn>(key);

        public RackPlugIn(RawXml parRawXml) : base(parRawXml, false) { Init<DicePlugIn>(); }
    }
}
