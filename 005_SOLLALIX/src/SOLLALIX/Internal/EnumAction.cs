/*
 * Kinds of action: login, menu, file or record; None is the default.
 */
namespace SOLLALIX.Internal {
    internal enum EnumAction {
        None,
        Login,
        Menu,
        File,
        Record
    }
}
