/*
 * Project kind: pack or session, with None as the zero default.
 */
namespace SOLLALIX.Cube_Const {
    public enum hcProject {
        None,
        Pack,
        Session
    }
}
