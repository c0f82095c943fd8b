using SOLLALIX.Markup_Core;

namespace SOLLALIX.Markup_HTML
{
  /// <summary>
  /// Markup factory for HTML. It builds no control yet: every factory method keeps the
  /// MarkupCore answer (null). The program asks only for WPF markup.
  /// </summary>
  internal class HTMLCore : MarkupCore
  {
  }
}
