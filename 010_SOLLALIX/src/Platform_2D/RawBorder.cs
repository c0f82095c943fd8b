/*
 * Wraps a WPF Border so the platform can read its single child as a RawElement, set its thickness
 * and background, and render a dice face texture. Colour and image backgrounds share the Border's
 * one Background property, so setting either replaces the other. TextureImage uses the border
 * itself as a drawing surface: it sets colour, size and content, then calls RenderImage.
 */
using System;

using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Media;
using SOLLALIX.Platform_3D;

using SWC = System.Windows.Controls;
using SWE = System.Windows;
using SWM = System.Windows.Media;
using SWI = System.Windows.Media.Imaging;


namespace SOLLALIX.Platform_2D {
  //Border interface
  public class RawBorder : RawElement {
    private const string Name = "RawBorder";

    public SWC.Border fwBorder { get { return fwElement as SWC.Border; } }
    internal SWM.SolidColorBrush BackColor {
      // Null when the background is an image brush or any other non-solid brush.
      get { return fwBorder.Background as SWM.SolidColorBrush; }
    }
    internal SWM.ImageBrush BackImage {
      get { return fwBorder.Background as SWM.ImageBrush; }
      set { fwBorder.Background = value; }
    }


    public RawBorder(string parName) : base(new SWC.Border(), parName) { }
    public RawBorder(SWE.FrameworkElement parElement) : base(parElement) { }
    public RawBorder(SWC.Border parElement) : base(parElement) { }

    //Child interaction

    public T GetContent<T>() where T : RawElement {
      // For this reference type the default is null, which is returned when there is no child, the
      // cast fails or an exception is caught.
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
        // A new wrapper is made around the same child on each call.
        if (fwBorder.Child != null) tsRetVal = new RawElement(fwBorder.Child);
      } catch (Exception ex) { GearPlatform.ShowException(ex, Name, "GetContent"); }
      return tsRetVal;
    }

    //Appearance
    public bool SetBorderThickness(double parLeft, double parTop, double parRight, double parBottom) {
      fwBorder.BorderThickness = new SWE.Thickness(parLeft, parTop, parRight, parBottom);
      return true;
    }
    internal bool SetBackImage(SWM.ImageSource parSource) {
      BackImage = new SWM.ImageBrush(parSource);
      return true;
    }
    public bool CreateImageSequence() {
      // Replaces any image sequence this element already holds.
      ndImageSequence = new RawImageSequence(this);
      return true;
    }

    internal SWI.BitmapImage TextureImage(DiceFace parFace, double parWidth, double parHeight) {
      SWI.BitmapImage tsRetVal;
      try {
        RawImage tsImage = new RawImage("");
        tsImage.SetImage(parFace.fwTexture);
        string tsColor = parFace.atFillColor;
        double tsOpacity = parFace.atOpacity;
        // Missing values fall back to defaults: an empty colour becomes "Blue" and an opacity of
        // -1 becomes 0.25, while 0 is kept as given.
        if (String.IsNullOrWhiteSpace(tsColor)) tsColor = "Blue";
        if (tsOpacity < 0) tsOpacity = 0.25;
        BackgroundColor(tsColor, tsOpacity);
        atWidth = parWidth;
        atHeight = parHeight;
        // Replaces whatever child the border had, so the border still holds this texture content
        // after the call.
        SetContent(tsImage);
        tsRetVal = RenderImage();
      } catch (Exception ex) {
        tsRetVal = null; GearPlatform.ShowException(ex, Name, "TextureImage");
      }
      return tsRetVal;
    }

  }
}
