/*
 * Creates one-way WPF bindings that copy a property of a source element into a dependency property
 * of a target element. Each public helper picks the target property and passes the work to
 * BindElement. BindElement builds the Binding, applies it, and reports whether a binding
 * expression came back. Any exception goes to GearPlatform.ShowException and gives false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace SOLLALIX.Platform_Core {
  public static class GearBinding {

    // Constants

    private const string Name = "GearBinding";

    // Main methods

    public static bool BindLabel(FrameworkElement parSource, string parProperty, ContentControl parBindTo) {
      var lvReturn = false;

      // When the label's content is a TextBlock, its Text is bound instead of the label's Content,
      // so the existing TextBlock stays in place and shows the source value.
      if(parBindTo.Content is TextBlock) {
        lvReturn = BindElement(parSource, parProperty, parBindTo.Content as TextBlock, TextBlock.TextProperty);
      } else {
        lvReturn = BindElement(parSource, parProperty, parBindTo, ContentControl.ContentProperty);
      }

      return lvReturn;
    }

    public static bool BindTextBox(FrameworkElement parSource, string parProperty, TextBox parBindTo) {
      return BindElement(parSource, parProperty, parBindTo, TextBox.TextProperty);
    }
    
    public static bool BindSize(FrameworkElement parSource, FrameworkElement parBindTo) {
      // The Width result is discarded, so the returned value reflects only the Height binding.
      BindElement(parSource, nameof(parSource.Width), parBindTo, FrameworkElement.WidthProperty);
      return BindElement(parSource, nameof(parSource.Height), parBindTo, FrameworkElement.HeightProperty);
    }

    // Auxiliary methods

    internal static bool BindElement(FrameworkElement parSource, string parSourceProperty, FrameworkElement parBindTo, DependencyProperty parProperty) {
      var lvReturn = false;

      try {
        var lvBinding = new Binding() {
          Source = parSource,
          Path = new PropertyPath(parSourceProperty),
          Mode = BindingMode.OneWay,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        };

        // SetBinding returns the created binding expression, and a non-null expression counts as
        // success.
        lvReturn = BindingOperations.SetBinding(parBindTo, parProperty, lvBinding) != null;
      } catch(Exception e) {
        GearPlatform.ShowException(e, Name, nameof(BindElement));
      }

      return lvReturn;
    }

  }
}
