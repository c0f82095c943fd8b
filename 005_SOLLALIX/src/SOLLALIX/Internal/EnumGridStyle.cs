/*
 * Cell roles in a grid: headers, totals, detail rows and highlight.
 */
namespace SOLLALIX.Internal {
    internal enum EnumGridStyle {
        None,
        ColHeader,
        ColTotal,
        RowHeader,
        RowTotal,
        Detail,
        HighLight
    }
}
