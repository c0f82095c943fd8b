using SOLLALIX.Markup_Core;

namespace SOLLALIX.Markup_Avalonia
{
  /// <summary>
  /// Markup factory for Avalonia. It builds no control yet: every factory method keeps the
  /// MarkupCore answer (null). The program asks only for WPF markup.
  /// </summary>
  internal class AvaloniaCore : MarkupCore
  {
  }
}
