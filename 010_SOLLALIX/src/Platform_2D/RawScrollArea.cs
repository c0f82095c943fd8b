/*
 * Wraps a WPF ScrollViewer: it sets the viewer's background, reads its content as a RawElement,
 * and keeps its area adjusted as scrolling changes. AjustScrollBar hooks the ScrollChanged event
 * so that each scroll change calls GearWpfElement.AdjustArea on the viewer, and SizeMax calls the
 * same helper with explicit sizes. Colour and image brushes share the single Background property.
 */
using System;

using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Media;

using SWC = System.Windows.Controls;
using SWM = System.Windows.Media;
using SWI = System.Windows.Media.Imaging;
using SWS = System.Windows.Shapes;

namespace SOLLALIX.Platform_2D {
  public class RawScrollArea : RawElement {
    private const string Name = "RawScrollArea";

    public SWC.ScrollViewer fwArea { get { return fwElement as SWC.ScrollViewer; } }
    //Element Attribute
    //Element Color
    internal SWM.SolidColorBrush fwBackColor {
      get { return fwArea.Background as SWM.SolidColorBrush; }
      set { fwArea.Background = value; }
    }
    internal SWM.ImageBrush fwBackImg {
      get { return fwArea.Background as SWM.ImageBrush; }
      set { fwArea.Background = value; }
    }

    public RawScrollArea(string parName) : base(new SWC.ScrollViewer(), parName) { }
    /// <summary>
    /// A non-ScrollViewer element becomes null here, which leaves fwArea null.
    /// </summary>
    public RawScrollArea(System.Windows.FrameworkElement parElement) : base(parElement as SWC.ScrollViewer) { }
    public RawScrollArea(SWC.ScrollViewer parElement) : base(parElement) { }
    //Scroll
    public bool AjustScrollBar() {
      // Removing before adding keeps a single subscription over repeated calls, because delegates
      // for the same instance and method compare equal.
      fwArea.ScrollChanged -= new SWC.ScrollChangedEventHandler(Area_ScrollChanged);
      fwArea.ScrollChanged += new SWC.ScrollChangedEventHandler(Area_ScrollChanged);
      return true;
    }
    public bool SizeMax(double parWidth, double parHeight) {
      return GearWpfElement.AdjustArea(fwArea, parWidth, parHeight);
    }
    //Image Sequence
    public bool CreateImageSequence() {
      ndImageSequence = new RawImageSequence(this);
      return true;
    }
    //Attribute
    public bool SetBackColor(string parColor, double parOpacity) {
      fwBackColor = GearWpfBrush.SolidColor(parColor, parOpacity);
      return true;
    }
    public bool SetBackImage(string parFileName) {
      fwBackImg = GearWpfBrush.CreateImage(parFileName, 1);
      return true;
    }

    //Children handling

    public T GetContent<T>() where T : RawElement {
      T tsRetVal = default(T);
      try {
        RawElement tsItem = GetContent();
        if (tsItem != null)
          tsRetVal = tsItem.Parse<T>();
      } catch (Exception ex) { GearPlatform.ShowException(ex, Name, "GetContent"); }
      return tsRetVal;
    }
    public RawElement GetContent() {
      RawElement tsRetVal = null;
      try {
        // Content that is not a FrameworkElement, such as a plain string, or no content at all,
        // yields null.
        if (fwArea.Content is System.Windows.FrameworkElement)
          tsRetVal = new RawElement(fwArea.Content as System.Windows.FrameworkElement);
      } catch (Exception ex) { GearPlatform.ShowException(ex, Name, "GetContent"); }
      return tsRetVal;
    }

    //Event Handling
    private void Area_ScrollChanged(object sender, SWC.ScrollChangedEventArgs parArgs) {
      try {
        // Exceptions are reported here so that none escape from the event handler.
        GearWpfElement.AdjustArea(fwArea);
      } catch (Exception ex) {GearPlatform.ShowException(ex,Name,"Area_ScrollChanged");}
    }
    //Set attribute
    internal bool SetBackImage(SWM.ImageSource parSource) {
      // The image brush is built through GearWpfBrush.CreateImage at full opacity, unlike
      // RawPanel, which makes a bare ImageBrush.
      fwBackImg = GearWpfBrush.CreateImage(parSource, 1);
      return true;
    }
  }
}
