/*
 * Holds shared constants for the analyzer scene: sort directions, toolbar item keys chosen by
 * FaceEdit and ShowInfo, and reserved column keys.
 */
namespace HyperAnalyzer
{
  internal static class ConstScene
  {
    // constantes
    internal const int OrderAsc = 1;
    /// <summary>
    /// ChartAdd passes OrderDesc for orderdesc and OrderAsc for any other order text.
    /// </summary>
    internal const int OrderDesc = -1;

    // items acao
    internal const string tBarFace = "bar01";
    internal const string tBarChart = "bar02";
    internal const string tBarFaceBottom = "bar11";
    internal const string tBarFaceChartBottom = "bar12";

    internal const string ModelType = "ModelType";
    internal const string PercentCol = "hpa_cc_per_0001";
    internal const string PercentSumCol = "hpa_cc_pes_0001";
    internal const string TotalCol = "hpa_cc_tcl_0001";
    internal const string TotalRow = "hpa_cc_trw_0001";
    internal const string CountCol = "hpa_cc_cnt_0001";
    internal const string MediaCol = "hpa_cc_med_0001";
    /// <summary>
    /// ShowInfo drops this column from a selected serie before transposing it.
    /// </summary>
    internal const string ColorCol = "hpa_cc_co_0001";

    internal const string tmpDoubleCol = "hpa_cc_dbl_99999";


  }
}
