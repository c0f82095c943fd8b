/*
 * User levels from assisted to advanced, plus test; None is the default.
 */
namespace SOLLALIX.Internal {
    internal enum EnumStateUser {
        None,
        Assisted,
        Beginner,
        Intermediate,
        Advanced,
        Test
    }
}
