/*
 * Shared constants: number formats, element and command names, toolbar keys, and control sizes.
 */
namespace SOLLALIX.Cube_Const {
    public static class ConstCube {
        /// <summary>
        /// Custom numeric format that keeps one to four decimals: 2 gives 2.0, and 3.14159 gives
        /// 3.1416.
        /// </summary>
        public const string FormatCoords = "0.0###";
        /// <summary>
        /// Group separators and no decimals: 1234567 gives 1,234,567 under a culture that groups
        /// with commas.
        /// </summary>
        public const string FormatInt = "#,##0";
        public const int EditRow = -3;

        internal const string tmpSharedFolder = "tmpHyperCube0000";

        internal const string ColumnHolder = "hpvw_Column_Holder";
        /// <summary>
        /// Same name that FlatDesktopTab parses for its default toolbar.
        /// </summary>
        internal const string tBarRoot = "tbar0";
        internal const string DevMode = "Develop";

        public const string DynFrmToolBarEdit = "ToolBarEdit";
        public const string DynFltToolBarResult = "ToolBarResult";
        public const string DynFrmToolBarCriteria = "ToolBarCriteria";
        public const string DynFrmInh = "[inh]";

        internal const string cmDynFormEdit = "cmDynFormEdit";
        internal const string cmDynEditDetail = "cmDynEditDetail";
        internal const string cmDynFilterCriteria = "cmDynFilterCriteria";
        internal const string cmDynFilterCriteriaDetail = "cmDynFilterCriteriaDetail";
        internal const string cmDynFilterResult = "cmDynFilterResult";
        internal const string cmDynFilterResultDetail = "cmDynFilterResultDetail";
        internal const string cmDynFormDetail = "cmDynFormDetail";
        internal const string cmDynFormTextBox = "cmDynFormTextBox";
        /// <summary>
        /// Name and value differ; lookups by this constant use the value cmDynFormInputFile.
        /// </summary>
        internal const string cmDynFormInputImage = "cmDynFormInputFile";
        internal const string cmPanelDataGrid = "cmPanelDataGrid";


        public const double ControlHeight = 24;
        public const int FormButtonHeight = 36;
        public const int FormButtonWidth = 36;
        internal const int DesktopTabHeight = 22;
        public const int tBarButtonWidth = 44;
        public const int tBarButtonHeight = 44;
        internal const double tBarOpacity = 0.6;


    }
}
