/*
 * Data grid modes: demo or color picker, with None as the default.
 */
namespace SOLLALIX.Internal {
    internal enum EnumDataGridMode {
        None,
        Demo,
        ColorPicker
    }
}
