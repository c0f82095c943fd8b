/*
 * Delegate for exception handlers given class, method and extra text, returning a string.
 */
namespace SOLLALIX.Axis_Core {
    public delegate string ActStartException(System.Exception parErr, string parClass, string parMethod, string parExtraInfo);
}
