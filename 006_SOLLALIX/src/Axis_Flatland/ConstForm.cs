/*
 * Holds two string constants for shared use.
 */
namespace SOLLALIX.Axis_Flatland
{
    public static class ConstForm
    {
        public const string DynFrmRecordInfo = "RecordInfo";
        public const string DynFrmHighLightRow = "GridHighLightRow";
    }
}
