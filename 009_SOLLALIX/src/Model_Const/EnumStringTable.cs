namespace SOLLALIX.Model_Const
{
  /// <summary>
  /// String Table for Collect Notification
  /// </summary>
  enum EnumStringTable
  {
    /// <summary>
    /// The order of the members sets their numeric values; inserting one shifts all later values.
    /// </summary>
    None,
    /// <summary>
    /// Parse NumberDecimalDigits "{0}" exception.
    /// </summary>
    ParseDbl,
    /// <summary>
    /// No Object "{0}": To Throw "{1}"
    /// </summary>
    throw_object_found,
    /// <summary>
    /// Invoke Method not found in object
    /// </summary>
    InvokeMethodNotFound,
    /// <summary>
    /// object type {0}: Must be implemented "{1}"
    /// </summary>
    throw_object_Implemented,
    /// <summary>
    /// Class {0}: parameters required
    /// </summary>
    throw_method_params,
  }
}
