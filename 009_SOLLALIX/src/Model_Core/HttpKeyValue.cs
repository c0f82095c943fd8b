using System;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Model_Core
{
#region HttpKeyValue Poco

    /// <summary>
    /// HTTP Parameters Class for Network Control Messages
    /// </summary>
    class HttpKeyValue : RawKeyValue
    {
    #region Private

    private const string Name = "HttpKeyValue";

    #endregion
    #region Internal

    /// <summary>
    /// Access Language Key
    /// </summary>
    internal string       atLang        { get; private set; }
    /// <summary>
    /// QueryString. Complete HTTP CAll EndPoint with Params.
    /// </summary>
    internal string       atQueryString { get; private set; }
    /// <summary>
    /// Access WebController
    /// </summary>
    internal sollalix_Controller atController  { get; private set; }

    /// <summary>
    /// Access Web Action
    /// </summary>
    internal sollalix_WebAction atWebAction  { get; private set; }

    /// <summary>
    /// The short overload passes an empty query string so atQueryString is never left null by it.
    /// </summary>
    internal bool Init(sollalix_Controller parController, string parLang, sollalix_WebAction parAction)
    {
      return Init(parController, parLang, parAction, "");
    }

    /// <summary>
    /// Stores the four values as plain properties, not as key-value attributes, so they are not
    /// part of the inherited collection. Always returns true.
    /// </summary>
    internal bool Init(sollalix_Controller parController, string parLang, sollalix_WebAction parAction, string parQueryString)
    {
      atController  = parController;
      atLang        = parLang;
      atWebAction   = parAction;
      atQueryString = parQueryString;

      return true;
    }
    #endregion

            /// <summary>
            /// Chains to the copying constructor with null; the base decides what a null source
            /// means.
            /// </summary>
            internal HttpKeyValue() : this(null)
            {
            }

            internal HttpKeyValue(RawKeyValue parKeyValue) : base(parKeyValue)
            {
            }
    #endregion
  }
}
