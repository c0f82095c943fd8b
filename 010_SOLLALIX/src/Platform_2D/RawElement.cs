/*
 * Wraps a WPF FrameworkElement so the platform can size, style, animate, render, search and wire
 * input to it without touching WPF types directly. Most members read or write the wrapped element
 * and route failures to GearPlatform.ShowException, returning false or null instead of throwing.
 * Animation needs CreateAnimeTransform first: it installs a transform group on RenderTransform and
 * registers its property paths with a RawAnimeTransform, which AnimeTransform, SetMove and
 * SetOrigin then drive. Input methods attach private handlers to WPF events and store the caller's
 * delegate; when an event fires, the handler finds the source's window and passes that delegate,
 * the wrapped source and the event data to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Media;
using SOLLALIX.Platform_Render;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Platform;
using SOLLALIX.Markup_Core;

namespace SOLLALIX.Platform_2D {
  public class RawElement : ModelControl {
    //----------------------------------------
    // Private Constants.
    //----------------------------------------

    private const string Name = "RawElement";

    /// <summary>
    /// Property paths into a TransformGroup on RenderTransform: child 0 is addressed as a
    /// ScaleTransform, child 1 as a RotateTransform and child 2 as a TranslateTransform, so the
    /// group installed by CreateAnimeTransform must keep that order.
    /// </summary>
    protected const string c_scalex = "RenderTransform.(TransformGroup.Children)[0].(ScaleTransform.ScaleX)";

    protected const string c_scaley = "RenderTransform.(TransformGroup.Children)[0].(ScaleTransform.ScaleY)";

    protected const string c_angle = "RenderTransform.(TransformGroup.Children)[1].(RotateTransform.Angle)";

    protected const string c_movex = "RenderTransform.(TransformGroup.Children)[2].(TranslateTransform.X)";

    protected const string c_movey = "RenderTransform.(TransformGroup.Children)[2].(TranslateTransform.Y)";
    //----------------------------------------
    // Public Properties.
    //----------------------------------------

    public RawElement this[string key] {
      // Looks up a descendant by name and wraps it as a RawElement; yields null when no element
      // has that name.
      get { return FindByName<RawElement>(key); }
    }

    //----------------------------------------
    // Special Properties
    //----------------------------------------

    /// <summary>
    /// Return Value As FrameworkElement
    /// </summary>
    public FrameworkElement fwElement {
      // The base class holds the control as fwControl; this cast views it as a FrameworkElement,
      // and Close uses the private setter to drop it.
      get => (FrameworkElement)fwControl;
      private set => fwControl = value;
    }

    protected FrameworkElement fwParent {
      // WPF's logical parent, or null when the element is not attached or its parent is not a
      // FrameworkElement.
      get => fwElement.Parent as FrameworkElement;
    }

    /// <summary>
    /// Return the platform window.
    /// </summary>
    private PlatformWindow ndWindow {
      get => GearPlatform.ndWindow;
    }

    /// <summary>
    /// Delegate act on Mouse Move.
    /// </summary>
    private Delegate ndMouseMove { get; set; }

    /// <summary>
    /// Delegate act on Mouse Wheel Move.
    /// </summary>
    private Delegate ndMouseWheel { get; set; }

    /// <summary>
    /// Delegate for left_down mouse.
    /// </summary>
    private Delegate ndLeftDown { get; set; }

    private Delegate ndLeftDownAsync { get; set; }

    /// <summary>
    /// Delegate for left_up mouse.
    /// </summary>
    private Delegate ndLeftUp { get; set; }

    /// <summary>
    /// Delegate for right_down mouse.
    /// </summary>
    private Delegate ndRightDown { get; set; }

    private Delegate ndRightDownAsync { get; set; }

    /// <summary>
    /// Delegate for right_up mouse.
    /// </summary>
    private Delegate ndRightUp { get; set; }

    /// <summary>
    /// Delegate for element on keydown event.
    /// </summary>
    private Delegate ndKeyDown { get; set; }

    /// <summary>
    /// Delegate for element onKeyup event.
    /// </summary>
    private Delegate ndKeyUp { get; set; }

    /// <summary>
    /// Transform for element animation.
    /// </summary>
    public RawAnimeTransform ndAnimeTransform { get; protected set; } 

    //==========================================
    // Media
    //==========================================

    public RawImageSequence ndImageSequence { get; protected set; }

    //==========================================
    // Common Properties
    //==========================================

    /// <summary>
    /// Return or set the atName of the element.
    /// </summary>
    public override string atName {
      // Reads and writes the WPF Name, so FindByName and TransformAnimation see the same name.
      get {
        return fwElement.Name;
      }
      set {
        fwElement.Name = value;
      }
    }

    /// <summary>
    /// Return or set the height of the element into valid range.
    /// </summary>
    public override double atHeight {
      // Returns the laid-out ActualHeight, which stays 0 until a layout pass has run, so it can
      // differ from the value just set.
      get {
        return fwElement.ActualHeight;
      }
      // Negative heights are clamped to 0 before they reach WPF: setting -5 stores Height 0.
      set {
        if (value < 0)
          value = 0;
        fwElement.Height = value;
      }
    }

    /// <summary>
    /// Return or set the width of the element into valid range.
    /// </summary>
    public override double atWidth {
      // Like atHeight, reads ActualWidth but writes Width, with negative values clamped to 0.
      get {
        return fwElement.ActualWidth;
      }
      set {
        if (value < 0)
          value = 0;
        fwElement.Width = value;
      }
    }

    /// <summary>
    /// Return or set the maximum atHeight of the element into valid range.
    /// </summary>
    public double atMaxHeight {
      get {
        return fwElement.MaxHeight;
      }
      set {
        if (value < 0)
          value = 0;
        fwElement.MaxHeight = value;
      }
    }

    /// <summary>
    /// Return or set the maximum atWidth of the element into valid range.
    /// </summary>
    public double atMaxWidth {
      get {
        return fwElement.MaxWidth;
      }
      set {
        if (value < 0)
          value = 0;
        fwElement.MaxWidth = value;
      }
    }

    /// <summary>
    /// Return or set the minimum atHeight of the element into valid range.
    /// </summary>
    public double atMinHeight {
      get {
        return fwElement.MinHeight;
      }
      set {
        if (value < 0)
          value = 0;
        fwElement.MinHeight = value;
      }
    }

    /// <summary>
    /// Return or set the minimum atWidth of the element into valid range.
    /// </summary>
    public double atMinWidth {
      get {
        return fwElement.MinWidth;
      }
      set {
        if (value < 0)
          value = 0;
        fwElement.MinWidth = value;
      }
    }

    /// <summary>
    /// Indicates if the state of the element is enabled or disable.
    /// </summary>
    public bool atIsEnabled {
      get {
        return fwElement.IsEnabled;
      }
      set {
        fwElement.IsEnabled = value;
      }
    }

    /// <summary>
    /// Indicates if the visibility of the element is visible or collapse.
    /// </summary>
    public bool atVisible {
      // Hidden counts as not visible here, and setting false always collapses the element, so it
      // also gives up its layout space.
      get {
        return fwElement.Visibility == Visibility.Visible;
      }
      set {
        fwElement.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Return or set the ToopTip of the element.
    /// </summary>
    public string atToolTip {
      // Returns the tooltip's ToString(), so a non-string tooltip gives its text form and no
      // tooltip gives null.
      get {
        return fwElement.ToolTip?.ToString();
      }
      set {
        fwElement.ToolTip = value;
      }
    }

    /// <summary>
    /// Return or set the horizontal alignment of the element.
    /// </summary>
    /// <returns>Return horizontal alignment of the element.</returns>
    public sollalix_Alignment atHorizontalAlign {
      // Converts between the platform alignment enum and WPF's HorizontalAlignment in both
      // directions through GearBase.ParseEnum.
      get {
        return GearBase.ParseEnum<sollalix_Alignment>(fwElement.HorizontalAlignment);
      }
      set {
        fwElement.HorizontalAlignment = GearBase.ParseEnum<System.Windows.HorizontalAlignment>(value);
      }
    }

    /// <summary>
    /// Return or set the vertical alignment of the element.
    /// </summary>
    public VerticalAlignment atVerticalAlign {
      get {
        return fwElement.VerticalAlignment;
      }
      set {
        fwElement.VerticalAlignment = value;
      }
    }

    public RawSize ndDesiredSize {
      // Wraps a copy of DesiredSize, which only holds a value after the element has been measured.
      get { return new RawSize(fwElement.DesiredSize); }
    }

    public RawSize ndRenderSize {
      get { return new RawSize(fwElement.RenderSize); }
      set {
        // Writes RenderSize directly; a later layout pass may overwrite it.
        fwElement.RenderSize = value.fwSize;
      }
    }

    //----------------------------------------
    // Zoom
    //----------------------------------------

    public RawPoint Zoom(double parIncrement) {
      // Scales the LayoutTransform, so a zoom changes the space the element takes in layout,
      // unlike the animations, which work on RenderTransform.
      RawPoint ndScale;
      try {
        var transforms = fwElement.LayoutTransform as TransformGroup;
        // If LayoutTransform is missing or is not a TransformGroup, a new group replaces it, and
        // child 0 is taken as its ScaleTransform.
        if (transforms == null) {
          fwElement.LayoutTransform = transforms = GearWpfTransform.CreateTransform();
        }
        var scale = transforms.Children[0] as ScaleTransform;
        // An increment of 0 resets both axes to 1 before the addition. Otherwise the step adds to
        // the current scale: 1.5 with an increment of 0.25 becomes 1.75.
        if (parIncrement == 0) {
          scale.ScaleX = 1;
          scale.ScaleY = 1;
        }
        scale.ScaleX += parIncrement;
        scale.ScaleY += parIncrement;
        ndScale = new RawPoint(scale.ScaleX, scale.ScaleY);
      } catch (Exception e) {
        // On failure the caller gets null instead of the scale pair.
        ndScale = null;
        GearPlatform.ShowException(e, Name, "Zoom");
      }
      return ndScale;
    }

    //----------------------------------------
    // Animation
    //----------------------------------------

    //==========================================
    // Simple Animation
    //==========================================

    public bool AnimeTransform(sollalix_AnimeElement parAnime, sollalix_AnimeX parAnimeX, sollalix_AnimeY parAnimeY, sollalix_AnimeTime parAnimeTime) {
      // The durations are indexed by the numeric value of sollalix_AnimeTime. Only values 0 to 3
      // are valid: for example, value 2 gives 375 ms, and any value above 3 throws out of range.
      System.Int32[] lbMiliSecs = { 0, 188, 375, 750 };

      return (AnimeTransform(parAnime, parAnimeX, parAnimeY, lbMiliSecs[(System.Int32)parAnimeTime]));
    }

    /// <summary>
    /// Sets the duration, sets up move or scale values for the requested kind, then starts the
    /// animation. It needs CreateAnimeTransform to have run first; without it ndAnimeTransform is
    /// null and the call reports the exception and returns false.
    /// </summary>
    public bool AnimeTransform(sollalix_AnimeElement parAnime, sollalix_AnimeX parAnimeX, sollalix_AnimeY parAnimeY, System.Int32 parMiliSecs) {
      bool lbResp = false;
      try {
        //==========================================
        // TransformAnime Preparing
        //==========================================

        ndAnimeTransform.SetMiliSecs(parMiliSecs);

        // MoveIn moves the element from one full size off along the chosen axes back to its margin.
        // ScaleOut shrinks it from 1 to 0, while the default case grows it from 0 to 1 around the
        // chosen origin.
        switch (parAnime) {
        case sollalix_AnimeElement.MoveIn:
          SetMove(parAnimeX, parAnimeY);
          break;
        case sollalix_AnimeElement.ScaleOut:
          ndAnimeTransform.SetScale(1, 0, 1, 0);
          SetOrigin(parAnimeX, parAnimeY);
          break;
        // The fade kinds and MoveOut set no move or scale values here, so only the duration set
        // above changes before Begin.
        case sollalix_AnimeElement.FadeIn:
          // Don't Move, fade in.
          break;
        case sollalix_AnimeElement.FadeOut:
          // Don't Move, fade out.
          break;
        case sollalix_AnimeElement.MoveOut:
          break;
        default:
          // Scale from nothing to full size.
          // x0,x1,y0,y1.
          ndAnimeTransform.SetScale(0, 1, 0, 1);
          SetOrigin(parAnimeX, parAnimeY);
          break;
        }

        //==========================================
        // TransformAnime Initialization
        //==========================================

        lbResp = ndAnimeTransform.Begin();
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "AnimeTransform");
      }

      return (lbResp);
    }
    //----------------------------------------
    // SetMove.
    //----------------------------------------

    public bool SetMove(sollalix_AnimeX parAnimeX, sollalix_AnimeY parAnimeY) {
      // Computes start and end offsets for an entrance slide. The element starts one full size off
      // to the side and ends at its margin, and then the RawAnimeTransform receives them. The
      // sizes are ActualWidth and ActualHeight, so the element needs to be laid out first or the
      // offsets are 0.
      bool lbResp = false;
      double lnToX = 0;
      double lnToY = 0;
      double lnFromX = 0;
      double lnFromY = 0;

      try {
        //==========================================
        // Element Animation Coordinates
        //==========================================

        switch (parAnimeX) {
        // Starts one width to the right: width 200 with Margin.Left 10 slides from X 200 to X 10.
        case sollalix_AnimeX.Right:
          lnFromX = atWidth;
          lnToX = fwElement.Margin.Left;
          break;
        // No horizontal move; both X values stay 0.
        case sollalix_AnimeX.None:
          break;
        // Any other horizontal value starts one width to the left, from -200 to the left margin in
        // the same example.
        default:
          lnFromX = (atWidth * (-1)); // flat left
          lnToX = fwElement.Margin.Left;
          break;
        }

        // Only Bottom and Top give a vertical move. None, or any other value, leaves both Y values
        // at 0 because there is no default case.
        switch (parAnimeY) {
        case sollalix_AnimeY.Bottom:
          lnFromY = atHeight;
          lnToY = fwElement.Margin.Top;
          break;
        case sollalix_AnimeY.Top:
          lnFromY = atHeight * (-1);  // flat up.
          lnToY = fwElement.Margin.Top;
          break;
        case sollalix_AnimeY.None:
          break;
        }

        // The result of the transform's SetMove is returned; an exception before it leaves the
        // result false.
        lbResp = ndAnimeTransform.SetMove(lnFromX, lnToX, lnFromY, lnToY);
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "SetMove");
      }

      return (lbResp);
    }

    /// <summary>
    /// Sets RenderTransformOrigin, the point a scale grows from or shrinks to, by using each enum's
    /// numeric value as an index into the table. For example, value 2 gives 0.5, the middle of that
    /// axis. Values above 3 throw out of range, which is reported, and the method returns false.
    /// </summary>
    public bool SetOrigin(sollalix_AnimeX parFromX, sollalix_AnimeY parFromY) {
      bool lbResp = false;
      double lnRendX, lnRendY;
      double[] lbRend = { 0, 0, .5, 1 };

      try {
        lnRendX = lbRend[(int)parFromX];
        lnRendY = lbRend[(int)parFromY];
        fwElement.RenderTransformOrigin = new Point(lnRendX, lnRendY);
        lbResp = true;
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "SetOrigin");
      }

      return (lbResp);
    }

    /// <summary>
    /// Replaces the element's RenderTransform with a fresh group and keeps the given
    /// RawAnimeTransform as ndAnimeTransform. It then hands all five property paths to it so later
    /// calls can animate scale, angle and position.
    /// </summary>
    public bool CreateAnimeTransform(RawAnimeTransform parAnime) {
      bool lbResp = false;
      try {
        string[] lbVector = { c_scalex,
                              c_scaley,
                              c_angle,
                              c_movex,
                              c_movey };

        // Any earlier RenderTransform is discarded here, so this must run before the paths above
        // are animated.
        fwElement.RenderTransform = GearWpfTransform.CreateTransform();

        ndAnimeTransform = parAnime;

        lbResp = parAnime.AddAnimeDouble(this, lbVector);
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "CreateAnimeTransform");
      }
      return (lbResp);
    }

    /// <summary>
    /// Names the storyboard after the element: an element named btnOk gets "Story_btnOk".
    /// </summary>
    public bool CreateAnimeTransform() {
      return (CreateAnimeTransform(new RawAnimeTransform("Story_" + fwElement.Name)));
    }

    /// <summary>
    /// Asks the anime transform for the animation named after the element plus the given suffix:
    /// atName "btnOk" and "Fade" give "btnOk_Fade".
    /// </summary>
    public RawAnimation TransformAnimation(string parName) {
      return (ndAnimeTransform.Animation(this.atName + "_" + parName));
    }

    //----------------------------------------
    // Render RawEntry To Bitmap Image.
    //----------------------------------------

    public byte[] ImageAsByte() {
      // Renders the element at scale 1 and converts the image to bytes through
      // GearWpfImaging.ParseByte.
      return (GearWpfImaging.ParseByte(RenderImage()));
    }

    public System.Windows.Media.Imaging.BitmapImage RenderImage() {
      System.Windows.Media.Imaging.BitmapImage liResp;
      try {
        // Brings the measure or desired size up to date first, so the render uses a current
        // RenderSize.
        RefreshMeasure();
        liResp = RenderImage(1, 1);
      } catch (Exception e) {
        liResp = null;
        GearPlatform.ShowException(e, Name, "RenderImage");
      }
      return (liResp);
    }

    /// <summary>
    /// Create new BitmapImage with rendered element.
    /// </summary>
    /// <param name="parScaleX">Zoom aplied to horizontal widht of element.</param>
    /// <param name="parScaleY">Zoom aplied to vertical height of element.</param>
    /// <returns></returns>
    public System.Windows.Media.Imaging.BitmapImage RenderImage(double parScaleX, double parScaleY) {
      // Renders at the element's current RenderSize multiplied by the given scales; 2 and 2 give
      // an image twice as wide and twice as tall.
      return GearWpfImaging.RenderImage(fwElement, fwElement.RenderSize, parScaleX, parScaleY);
    }

    //----------------------------------------
    // Visual Brush.
    //----------------------------------------

    /// <summary>
    /// Create Visual Brush for element.
    /// </summary>
    public RawVisualBrush CreateVisualBrush() {
      return (new RawVisualBrush(fwElement));
    }

    //==========================================
    // Common Methods
    //==========================================

    /// <summary>
    /// Set the focus of the element.
    /// </summary>
    public bool Focus() { fwElement.Focus(); return true; }

    /// <summary>
    /// Asks GearKeyboard whether this element holds the focus.
    /// </summary>
    public bool IsFocusElement() {
      return GearKeyboard.IsFocusElement(fwElement);
    }

    public bool MoveFocus(string parDirection) {
      bool lbResp = false;
      try {
        // The direction text is parsed into a WPF FocusNavigationDirection such as "Next"; text
        // that does not parse is reported and the method returns false.
        lbResp = fwElement.MoveFocus(new TraversalRequest(GearBase.ParseEnum<FocusNavigationDirection>(parDirection)));
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "MoveFocus");
      }
      return (lbResp);
    }

    //----------------------------------------
    // Manage FrameworkElement
    //----------------------------------------

    /// <summary>
    /// Set the style asociate to control.
    /// </summary>
    /// <param name="parStyle"></param>
    public void SetStyle(RawStyle parStyle) { SetStyle(parStyle.fwStyle); }
    //----------
    internal void SetStyle(Style parStyle) {
      // Applies the WPF style directly; the public overload unwraps a RawStyle to reach this one.
      fwElement.Style = parStyle;
    }
    //----------------------------------------
    // Common.
    //----------------------------------------

    public bool IsWindow() {
      return fwElement is Window;
    }

    public bool SetCursor(System.Windows.Input.Cursor parCursor) {
      fwElement.Cursor = parCursor;
      return true;
    }

    /// <summary>
    /// A plain cast of Tag: a Tag of another type throws InvalidCastException, and a null Tag
    /// throws when T is a value type.
    /// </summary>
    public T GetTag<T>() {
      return (T)fwElement.Tag;
    }
    //----------
    public RawMargin GetMargin() {
      return new RawMargin(fwElement.Margin);
    }

    public void SetMargin(double parLeft, double parTop, double parRight, double parBottom) {
      fwElement.Margin = new System.Windows.Thickness(parLeft, parTop, parRight, parBottom);
    }

    public bool SetMargin(RawMargin parMargin) {
      fwElement.Margin = parMargin.GetThickness();
      return true;
    }

    /// <summary>
    /// Each call builds a new wrapper around the logical parent, so two calls do not return the
    /// same object; null when there is no FrameworkElement parent.
    /// </summary>
    public RawElement Parent() {
      RawElement lmResp = null;
      if (fwParent != null) { lmResp = new RawElement(fwParent); }
      return lmResp;
    }

    //----------------------------------------
    // Background.
    //----------------------------------------

    public bool BackgroundBrush(System.Windows.Media.Brush parBrush) {
      // Background is defined separately on Border, Panel and Control, so the brush is assigned
      // through the first runtime type that matches.
      if (fwElement is System.Windows.Controls.Border)
        ((System.Windows.Controls.Border)fwElement).Background = parBrush;
      else if (fwElement is System.Windows.Controls.Panel)
        ((System.Windows.Controls.Panel)fwElement).Background = parBrush;
      else
        (fwElement as System.Windows.Controls.Control).Background = parBrush;
      return true;
    }

    /// <summary>
    /// Full opacity, value 1.
    /// </summary>
    public bool BackgroundColor(string parColor) {
      return BackgroundColor(parColor, 1);
    }

    public bool BackgroundColor(string parColor, double parOpacity) {
      bool lbResp = false;
      try {
        // The choice is made from atType, set at construction, and not from the runtime type
        // alone; tags not listed leave the result false.
        switch (atType) {
        case sollalix_MarkupTag.Border:
          lbResp = GearWpfBrush.SolidColor(fwElement as System.Windows.Controls.Border, parColor, parOpacity);
          break;
        case sollalix_MarkupTag.Grid:
        // A Panel tag whose element really is a WPF Panel is matched here first. Any other element
        // under a Panel tag falls through to the Control branch below.
        case sollalix_MarkupTag.Panel when fwElement is System.Windows.Controls.Panel:
          lbResp = GearWpfBrush.SolidColor(fwElement as System.Windows.Controls.Panel, parColor, parOpacity);
          break;
        case sollalix_MarkupTag.Panel:
        case sollalix_MarkupTag.Label:
          lbResp = GearWpfBrush.SolidColor(fwElement as System.Windows.Controls.Control, parColor, parOpacity);
          break;
        }
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "BackgroundColor");
      }
      return lbResp;
    }

    //----------------------------------------
    // Keyboard
    //----------------------------------------

    public bool KeyboardFocus() {
      return GearKeyboard.SetFocus(fwElement);
    }

    //----------------------------------------
    // Size
    //----------------------------------------

    public double ValidHeight(double parHeight) {
      // Until WPF has a valid measure, the caller's value is trusted; after that the laid-out
      // ActualHeight wins.
      if (!fwElement.IsMeasureValid) { return parHeight; }
      return fwElement.ActualHeight;
    }

    /// <summary>
    /// Used by RefreshMeasure when the measure is not valid; it recomputes the desired size through
    /// GearWpfElement.
    /// </summary>
    private bool RefreshSize() {
      return GearWpfElement.RefreshDesiredSize(fwElement);
    }

    public bool Refresh() {
      return GearWpfElement.Refresh(fwElement);
    }

    /// <summary>
    /// Goes through atWidth and atHeight, so negative values are clamped to 0.
    /// </summary>
    public bool SizeElement(double parWidth, double parHeight) {
      atWidth = parWidth;
      atHeight = parHeight;
      return true;
    }

    public bool SizeMax(double parWidth, double parHeight) {
      atMaxWidth = parWidth;
      atMaxHeight = parHeight;
      return true;
    }

    public bool SizeMin(double parWidth, double parHeight) {
      atMinWidth = parWidth;
      atMinHeight = parHeight;
      return true;
    }

    //----------------------------------------
    // Find Element
    //----------------------------------------

    public T FindByName<T>(String parId) where T : RawElement {
      // Returns null both when no element has the name and when the lookup or the wrapping throws.
      T foElement = null;
      try {
        FrameworkElement lmControl = GearWpfElement.FindElement(fwElement, parId);
        if (lmControl != null)
          foElement = GearReflection.CreateTypeT<T>(lmControl);
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "FindByName", parId);
      }
      return foElement;
    }

    /// <summary>
    /// True when this element is the logical parent of the given one, not for more distant
    /// ancestors.
    /// </summary>
    public bool IsParent(RawElement parElement) {
      return fwElement.Equals(parElement.fwElement.Parent);
    }

    /// <summary>
    /// Only Border and ScrollViewer count as panels here; WPF Panel subclasses such as Grid do not.
    /// </summary>
    public bool IsPanel() {
      if (!(fwElement is Border || fwElement is ScrollViewer)) return false;
      return true;
    }
    //---------------------------------
    // Disconnect
    //---------------------------------

    public bool Disconnect() {
      // Detaching is left to GearWpfElement.Disconnect; Close calls this before dropping the
      // element.
      return GearWpfElement.Disconnect(fwElement);
    }
    //----------------------------------------
    // Row Column
    //----------------------------------------

    public int[] CellGet() { return GearWpfGrid.CellGet(fwElement); }

    /// <summary>
    /// The first item is the row and the second is the column; an array with fewer than two items
    /// throws.
    /// </summary>
    public bool CellSet(int[] parCell) { return CellSet(parCell[0], parCell[1]); }

    public bool CellSet(int parRow, int parColumn) {
      return GearWpfGrid.CellSet(fwElement, parRow, parColumn);
    }
    //----------------------------------------
    // Content
    //----------------------------------------

    public bool SetContent(RawElement parElement) {
      // A null RawElement passes null on to the internal overload.
      FrameworkElement foElement = null;
      if (parElement != null) { foElement = parElement.fwElement; }
      return SetContent(foElement);
    }
    //----------------------------------------
    // Event Mouse.
    //---------------------------------------- 

    public RawPoint GetMousePosition() {
      return GearMouse.GetPosition(this.fwElement);
    }

    public string XamlSave() {
      return GearWpfMarkup.XamlSave(fwElement);
    }


    public IntPtr GetHandle() { return GearWpfElement.GetHandle(fwElement); }

    //----------------------------------------
    // Complex Operation.
    //----------------------------------------

    internal bool SetBorder(System.Windows.Controls.Border parBorder) {
      // Wraps the element in the given Border. If the element has a parent, the border takes its
      // place there first, since in WPF an element that still has a logical parent cannot become
      // another element's child.
      bool lbResp = false;
      try {
        if (fwParent != null) {
          GearWpfElement.ReplaceElement(fwElement, parBorder);
        }
        parBorder.Child = fwElement;
        lbResp = true;
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "SetBorder");
      }
      return lbResp;
    }

    internal bool SetContent(FrameworkElement parElement) {
      // The content slot depends on atType. Border and Label replace their single child or
      // content, StackPanel appends, and other tags are ignored, yet the method still returns
      // true.
      switch (atType) {
      case sollalix_MarkupTag.Border:
        ValueAs<System.Windows.Controls.Border>().Child = parElement;
        break;
      case sollalix_MarkupTag.Label:
        ValueAs<System.Windows.Controls.Label>().Content = parElement;
        break;
      // Elements tagged Panel are treated as a ScrollViewer, which is scrolled back to the top
      // after the content changes.
      case sollalix_MarkupTag.Panel:
        ValueAs<System.Windows.Controls.ScrollViewer>().Content = parElement;
        ValueAs<System.Windows.Controls.ScrollViewer>().ScrollToHome();
        break;
      case sollalix_MarkupTag.StackPanel:
        ValueAs<System.Windows.Controls.StackPanel>().Children.Add(parElement);
        break;
      }
      return true;
    }

    internal bool ReplaceElement(FrameworkElement parElement) {
      return GearWpfElement.ReplaceElement(fwElement, parElement);
    }

    /// <summary>
    /// A direct cast, so asking for a type the element is not throws InvalidCastException.
    /// </summary>
    internal T ValueAs<T>() where T : FrameworkElement {
      return (T)fwElement;
    }

    /// <summary>
    /// Passes this element to GearMouse.ActionSource and returns its text.
    /// </summary>
    public override string ActionSource() {
      return GearMouse.ActionSource(this);
    }

    public override ModelControl ActionElement() {
      return GearMouse.ActionElement(this);
    }

    /// <summary>
    /// The nearest ancestor element that carries a T (in its Tag or DataContext); null when none.
    /// </summary>
    public T ParentOfTypeName<T>() where T : class {
      // Starts with the element itself and climbs logical parents until one carries a T or the
      // chain ends.
      for (FrameworkElement feParent = fwElement; feParent != null; feParent = feParent.Parent as FrameworkElement) {
        // Tag is checked before DataContext, and DataContext is only consulted when Tag is null; a
        // non-null Tag of another type hides a matching DataContext.
        if ((feParent.Tag ?? feParent.DataContext) is T tpFound) return tpFound;
      }
      return null;
    }

    public override ModelControl GetParent() {
      return Parent();
    }

    /// <summary>
    /// Converts the wrapped logical parent to T with its Parse method.
    /// </summary>
    public override T Parent<T>() {
      return Parent().Parse<T>();
    }

    //----------------------------------------
    // New Menu Behavior
    //----------------------------------------

    public override bool RefreshMeasure() {
      // A valid measure only needs a refresh, while an invalid one first needs its desired size
      // recomputed.
      bool lbResp = false;
      if (fwElement.IsMeasureValid) {
        lbResp = Refresh();
      } else {
        lbResp = RefreshSize();
      }
      return lbResp;
    }

    /// <summary>
    /// Mostrar mensage de error en pantalla.
    /// </summary>
    /// <param name="parErr">Excepcion a mostrar.</param>
    /// <param name="parClass">Nombre de la clase de donde lanza la excepcion.</param>
    /// <param name="parMethod">Nombre del método donde se produjo la excepcion.</param>
    public void ShowException(Exception parErr, string parClass, string parMethod) {
      // Forwards to the four-argument overload with empty extra information.
      ShowException(parErr, parClass, parMethod, "");
    }

    /// <summary>
    /// Mostrar mensage de error en pantalla.
    /// </summary>
    /// <param name="parErr">Excepcion a mostrar.</param>
    /// <param name="parClass">Nombre de la clase de donde lanza la excepcion.</param>
    /// <param name="parMethod">Nombre del método donde se produjo la excepcion.</param>
    /// <param name="parExtraInfo">Información adicional por si se necesita.</param>
    public void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo) {
      GearPlatform.ShowException(parErr, parClass, parMethod, parExtraInfo);
    }
    //==========================================
    // KeyBoard Action
    //==========================================

    public bool KeyUp(Delegate parActKeyUp) {
      bool lbResp = false;
      try {
        // Removing before adding keeps one handler however often this is called; each call only
        // replaces the stored delegate.
        fwElement.KeyUp -= key_up;
        fwElement.KeyUp += key_up;
        ndKeyUp = parActKeyUp;
        lbResp = true;
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "KeyUp");
      }
      return lbResp;
    }

    public bool KeyDown(Delegate parActKeyDown) {
      bool lbResp = false;
      try {
        // Same pattern as KeyUp: one handler, latest delegate wins.
        fwElement.KeyDown -= key_down;
        fwElement.KeyDown += key_down;
        ndKeyDown = parActKeyDown;
        lbResp = true;
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "KeyDown");
      }
      return lbResp;
    }

    /// <summary>
    /// Event handler for element KeyUp event.
    /// </summary>
    /// <param name="sender">Called Sender window.</param>
    /// <param name="parArgs">KeyUpEvent Parameters.</param>
    private void key_up(object sender, KeyEventArgs parArgs) {
      try {
        var lo_Source = parArgs.Source as FrameworkElement;
        // The window is found from the event source, not from this element, and receives the
        // stored delegate, the wrapped source and the parsed key.
        GearPlatform.FindWindow(lo_Source).KeyAction(ndKeyUp, ParseSource(lo_Source), GearKeyboard.ParseKey(parArgs.Key));
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "key_up");
      } finally {
        // Key-up is always marked handled, even after a failure, so it does not bubble further.
        parArgs.Handled = true;
      }
    }

    private void key_down(object sender, KeyEventArgs parArgs) {
      // Starts true so that key-down is marked handled by default, including when the action
      // throws.
      bool lbResp = true;
      try {
        var lo_Source = parArgs.Source as FrameworkElement;
        var lo_Window = GearPlatform.FindWindow(lo_Source);
        var lbKeyResp = lo_Window.KeyAction(ndKeyDown, ParseSource(lo_Source), GearKeyboard.ParseKey(parArgs.Key));
        // For a TextBox the window action's result decides handling. When it returns false the key
        // reaches the TextBox and can still type text.
        if (parArgs.OriginalSource is System.Windows.Controls.TextBox)
          lbResp = lbKeyResp;
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "key_down");
      } finally {
        parArgs.Handled = lbResp;
      }
    }

    /// <summary>
    /// MouseWheel v.17
    /// </summary>
    public bool MouseWheel(Delegate parActMouseWheel) {
      bool lbResp = false;
      try {
        // Uses the tunnelling PreviewMouseWheel, so this element sees the wheel before its
        // children; removing first keeps one handler.
        fwElement.PreviewMouseWheel -= mouse_wheel;
        fwElement.PreviewMouseWheel += mouse_wheel;
        ndMouseWheel = parActMouseWheel;
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "MouseWheel");
      }
      return lbResp;
    }

    /// <summary>
    /// MouseMove Action Start v.16
    /// </summary>
    /// <param name="parActMouseMove">Action Called by mouse move</param>
    public bool MouseMove(Delegate parActMouseMove) {
      bool lbResp = false;
      // Removing before adding keeps one handler per element; the latest delegate replaces the old
      // one.
      fwElement.MouseMove -= mouse_move;
      fwElement.MouseMove += mouse_move;
      ndMouseMove = parActMouseMove;
      return lbResp;
    }

    /// <summary>
    /// The same delegate serves both left and right button release.
    /// </summary>
    public bool MouseUp(Delegate parActLeftUp) {
      return MouseUp(parActLeftUp, parActLeftUp);
    }

    public bool MouseUp(Delegate parActLeftUp, Delegate parActRightUp) {
      bool lbResp = false;
      try {
        // Both button-up handlers are re-attached on each call, so they never stack.
        fwElement.MouseLeftButtonUp -= left_up;
        fwElement.MouseLeftButtonUp += left_up;
        fwElement.MouseRightButtonUp -= right_up;
        fwElement.MouseRightButtonUp += right_up;
        ndLeftUp = parActLeftUp;
        ndRightUp = parActRightUp;
        lbResp = true;
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "MouseUp");
      }
      return lbResp;
    }

    /// <summary>
    /// The same async delegate serves both buttons.
    /// </summary>
    public bool MouseClickAsync(Delegate parAsyncLeft) {
      return MouseClickAsync(parAsyncLeft, parAsyncLeft);
    }

    public bool MouseClickAsync(Delegate parAsyncLeft, Delegate parAsyncRight) {
      bool lbResp = false;
      try {
        // All four down handlers are removed first, so an async setup replaces any earlier sync or
        // async one instead of adding to it.
        Release_MouseDown();
        // A null delegate leaves that button with no down handler at all, since the old one was
        // just removed.
        if (parAsyncLeft != null) {
          fwElement.MouseLeftButtonDown += left_downAsync;
          ndLeftDownAsync = parAsyncLeft;
        }
        if (parAsyncRight != null) {
          fwElement.MouseRightButtonDown += right_downAsync;
          ndRightDownAsync = parAsyncRight;
        }
        lbResp = true;
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "MouseClick");
      }
      return lbResp;
    }

    /// <summary>
    /// The same delegate serves both left and right button presses.
    /// </summary>
    public bool MouseClick(Delegate parActClickLeft) {
      return MouseClick(parActClickLeft, parActClickLeft);
    }

    public bool MouseClick(Delegate parActLeftClick, Delegate parActRightClick) {
      bool lbResp = false;
      try {
        // Clears sync and async down handlers first, so MouseClick and MouseClickAsync replace
        // each other.
        Release_MouseDown();
        if (parActLeftClick != null) {
          fwElement.MouseLeftButtonDown += left_down;
          ndLeftDown = parActLeftClick;
        }
        if (parActRightClick != null) {
          fwElement.MouseRightButtonDown += right_down;
          ndRightDown = parActRightClick;
        }
        lbResp = true;
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "MouseClick");
      }
      return lbResp;
    }

    /// <summary>
    /// MouseMove v.16
    /// </summary>
    private void mouse_move(object sender, MouseEventArgs parArgs) {
      try {
        // A Run is a text inline, not a FrameworkElement, so its parent is used as the source
        // instead.
        var lmSource = parArgs.Source as Run;
        FrameworkElement lmElemt;
        if (lmSource != null) {
          lmElemt = lmSource.Parent as FrameworkElement;
        } else {
          lmElemt = parArgs.Source as FrameworkElement;
        }
        // Mouse moves are passed with empty extra text.
        GearPlatform.FindWindow(lmElemt).ElementAction(ndMouseMove, ParseSource(lmElemt), "");
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "mouse_move");
      } finally {
        parArgs.Handled = true;
      }
    }

    private void mouse_wheel(object sender, MouseWheelEventArgs parArgs) {
      bool lbResp = false;
      try {
        var lmSource = parArgs.Source as FrameworkElement;
        var lo_Window = GearPlatform.FindWindow(lmSource);
        // The wheel delta is halved before it reaches the action: one standard notch of 120
        // arrives as 60.0.
        lbResp = lo_Window.MouseActWheel(ndMouseWheel, ParseSource(lmSource), (parArgs.Delta) / 2d);
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "mouse_wheel");
      } finally {
        // Handling follows the action's result, so a false result or a failure lets the wheel
        // continue, for example to a ScrollViewer.
        parArgs.Handled = lbResp;
      }
    }

    private void left_up(object sender, MouseButtonEventArgs parArgs) {
      try {
        // As in mouse_move, a Run source is replaced by its parent element before the window is
        // looked up.
        var lmSource = parArgs.Source as Run;
        FrameworkElement lmElemt;
        if (lmSource != null) {
          lmElemt = lmSource.Parent as FrameworkElement;
        } else {
          lmElemt = parArgs.Source as FrameworkElement;
        }
        // The click count is passed on so the action can tell single from double clicks.
        GearPlatform.FindWindow(lmElemt).MouseAction(ndLeftUp, ParseSource(lmElemt), parArgs.ClickCount);
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "left_up");
      } finally {
        parArgs.Handled = true;
      }
    }

    private void right_up(object sender, MouseButtonEventArgs parArgs) {
      try {
        var lo_Source = parArgs.Source as FrameworkElement;
        GearPlatform.FindWindow(lo_Source).MouseAction(ndRightUp, ParseSource(lo_Source), parArgs.ClickCount);
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "right_up");
      } finally {
        parArgs.Handled = true;
      }
    }

    private async void left_downAsync(object sender, MouseButtonEventArgs parArgs) {
      try {
        var lo_Source = parArgs.Source as FrameworkElement;
        // Marked handled before the await, because WPF keeps routing the event once the handler
        // yields; the later assignment runs after routing has ended.
        parArgs.Handled = true;
        await GearPlatform.FindWindow(lo_Source).MouseActAsync(ndLeftDownAsync, ParseSource(lo_Source), parArgs.ClickCount);
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "left_downAsync");
      } finally {
        parArgs.Handled = true;
      }
    }

    /// <summary>
    /// The sync left press passes the stored delegate, the wrapped source and the click count to
    /// the source's window.
    /// </summary>
    private void left_down(object sender, MouseButtonEventArgs parArgs) {
      try {
        var lo_Source = parArgs.Source as FrameworkElement;
        GearPlatform.FindWindow(lo_Source).MouseAction(ndLeftDown, ParseSource(lo_Source), parArgs.ClickCount);
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "left_down");
      } finally {
        parArgs.Handled = true;
      }
    }

    private async void right_downAsync(object sender, MouseButtonEventArgs parArgs) {
      try {
        var lo_Source = parArgs.Source as FrameworkElement;
        // Same as left_downAsync: handled is set before the await so routing stops at this
        // element.
        parArgs.Handled = true;
        await GearPlatform.FindWindow(lo_Source).MouseActAsync(ndRightDownAsync, ParseSource(lo_Source), parArgs.ClickCount);
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "right_downAsync");
      } finally {
        parArgs.Handled = true;
      }
    }

    /// <summary>
    /// The sync right press works like left_down, using the right-button delegate.
    /// </summary>
    private void right_down(object sender, MouseButtonEventArgs parArgs) {
      try {
        var lo_Source = parArgs.Source as FrameworkElement;
        GearPlatform.FindWindow(lo_Source).MouseAction(ndRightDown, ParseSource(lo_Source), parArgs.ClickCount);
      } catch (Exception e) {
        GearPlatform.ShowException(e, Name, "right_down");
      } finally {
        parArgs.Handled = true;
      }
    }

    /// <summary>
    /// WPF ignores removing a handler that is not attached, so this clears every down handler
    /// whichever ones were added.
    /// </summary>
    private void Release_MouseDown() {
      fwElement.MouseLeftButtonDown -= left_down;
      fwElement.MouseLeftButtonDown -= left_downAsync;
      fwElement.MouseRightButtonDown -= right_down;
      fwElement.MouseRightButtonDown -= right_downAsync;
    }
    //----------------------------------------
    // Constructors.
    //----------------------------------------

    /// <summary>
    /// RawElement constructor with WPF UIElement.
    /// </summary>
    /// <param name="parElement">WPF UIElement.</param>
    public RawElement(UIElement parElement) : this(parElement as FrameworkElement) { }

    /// <summary>
    /// RawElement constructor with WPF FrameworkElement and name.
    /// </summary>
    /// <param name="parElement">WPF FrameworkElement.</param>
    /// <param name="parName">Name of the element.</param>
    public RawElement(FrameworkElement parElement, string parName) : this(parElement) {
      // The name is applied after the chained constructor has wrapped the element and set its
      // type.
      this.atName = parName;
    }

    public RawElement(FrameworkElement parElement) : base(parElement) {
      // atType is fixed here from the wrapped WPF element and later selects the branches in
      // BackgroundColor and SetContent.
      this.atType = GearWpfElement.ParseType(fwElement);
    }

    /// <summary>
    /// Builds a second wrapper around the same WPF element; both wrappers share that element.
    /// </summary>
    internal RawElement(RawElement parElement) : this(parElement.fwElement) { }

    /// <summary>
    /// After Close the wrapper no longer holds an element, so any later member that reads fwElement
    /// fails.
    /// </summary>
    public virtual void Close() {
      Disconnect();
      fwElement = null;
    }

    //----------------------------------------
    // Static Support Methods
    //----------------------------------------

    internal static RawElement ParseSource(object parSource) {
      // Event sources become fresh wrappers each time, so handlers never reuse the wrapper that
      // registered them.
      return new RawElement(parSource as System.Windows.FrameworkElement);
    }

  } // Class
} // Namespace
