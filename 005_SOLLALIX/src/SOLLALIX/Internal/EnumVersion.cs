/*
 * Version comparison result: same, newer or older, with None as the default.
 */
namespace SOLLALIX.Internal {
    internal enum EnumVersion {
        None,
        Same,
        Newer,
        Older
    }
}
