/*
 * Wraps any WPF Panel, exposing its children as RawElement wrappers by index or as an array, and
 * setting its background from a colour name or an image. Colour and image brushes share the
 * panel's single Background, so each getter returns null when the other kind is set. CreateScroll
 * moves the panel out of its current parent into a new RawScrollArea, and the caller must place
 * the returned scroll area because the panel is no longer where it was.
 */
using System;
using System.Windows;
using SWC = System.Windows.Controls;
using SWM = System.Windows.Media;
using SWI = System.Windows.Media.Imaging;

using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Media;

namespace SOLLALIX.Platform_2D {//Panel interface
  public class RawPanel : RawElement {
    private const string Name = "RawPanel";

    protected SWC.Panel fwPanel { get { return fwElement as SWC.Panel; } }
    internal SWM.SolidColorBrush fwBackColor {
      get { return fwPanel.Background as SWM.SolidColorBrush; }
      set { fwPanel.Background = value; }
    }
    internal SWM.ImageBrush fwBackImg {
      get { return fwPanel.Background as SWM.ImageBrush; }
      set { fwPanel.Background = value; }
    }

    //Parse Element
    public RawElement this[int index] {
      get {
        RawElement tsRetVal = null;
        // Indices at or past the child count give null instead of throwing, and each call makes a
        // new wrapper.
        if (index < fwPanel.Children.Count)
          tsRetVal = new RawElement(fwPanel.Children[index] as FrameworkElement);
        return tsRetVal;
      }
    }

    public RawPanel(RawElement parElement) : base(parElement.fwElement as SWC.Panel) { }
    public RawPanel(SWC.Panel parElement) : base(parElement) { }
    internal RawPanel(SWC.Panel parElement, string parName) : base(parElement, parName) { }

    //GEAR Element
    public int ndCount { get { return fwPanel.Children.Count; } }

    //Control

    public void DeleteAll() {
      fwPanel.Children.Clear();
    }
    //Get Panel Key Value
    public RawPanelKeyValue GetPanelKeyValue() {
      return new RawPanelKeyValue(this);
    }
    //Array GEAR 
    public T[] ArrayOf<T>() {
      return GearWpfElement.ArrayOf<T>(fwPanel);
    }
    public RawElement[] ArrayNode() {
      int tsCnt = -1; RawElement[] tsRetVal;
      try {
        // The result array is sized from this snapshot of the children, so tsCnt starts at -1 and
        // is pre-incremented to fill indices 0 to Length-1 exactly.
        FrameworkElement[] tsArray = GearWpfGrid.GetChildren(fwPanel);
        tsRetVal = new RawElement[tsArray.Length];
        foreach (FrameworkElement tsItem in tsArray) {
          tsRetVal[++tsCnt] = new RawElement(tsItem);
        }
      } catch (Exception ex) {
        tsRetVal = null;
        GearPlatform.ShowException(ex, Name, "ArrayNode");
      }
      return tsRetVal;
    }
    public bool CreateImageSequence() {
      ndImageSequence = new RawImageSequence(this);
      return true;
    }

    public bool SetBackColor(string parColor, double parOpacity) {
      fwBackColor = GearWpfBrush.SolidColor(parColor, parOpacity);
      return true;
    }
    public RawScrollArea CreateScroll() {
      return CreateScroll(-1, -1);
    }
    public RawScrollArea CreateScroll(double parMaxWidth, double parMaxHeight) {
      RawScrollArea tsScroll;
      try {
        // The panel is disconnected first because it could not become the scroll area's content
        // while it is still inside another parent.
        Disconnect();
        tsScroll = new RawScrollArea("scroll_" + atName);
        // -1 means leave the limit unset, while 0 or any larger value is applied. CreateScroll()
        // passes -1, -1 and sets neither, and CreateScroll(300, -1) sets only a maximum width of
        // 300.
        if (parMaxHeight > -1)
          tsScroll.atMaxHeight = parMaxHeight;
        if (parMaxWidth > -1)
          tsScroll.atMaxWidth = parMaxWidth;
        tsScroll.SetContent(this);
      } catch (Exception ex) { tsScroll = null; GearPlatform.ShowException(ex, Name, "CreateScroll"); }
      return tsScroll;
    }
    public bool SetBackImage(string parFileName) {
      // Builds an image brush at full opacity from the file path.
      fwBackImg = GearWpfBrush.CreateImage(parFileName, 1);
      return true;
    }
    internal bool SetBackImage(SWM.ImageSource parSource) {
      fwBackImg = new SWM.ImageBrush(parSource);
      return true;
    }
  }
}
