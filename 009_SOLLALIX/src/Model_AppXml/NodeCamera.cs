/*
 * Wraps the XML node that holds one camera's settings. Every property reads or writes a named
 * attribute through the base class's typed accessors, so the values live in the XML and not in
 * fields. The constructor seeds defaults: landscape orientation, a 45 field of view, a position at
 * the origin, a look direction along negative Z and an up vector along positive Y. ViewSetting is
 * called afterwards with the view's orientation and resolution, and it also seeds a near-plane
 * distance derived from the horizontal resolution.
 */
using SOLLALIX.Model_Core;
using System;

namespace SOLLALIX.Model_AppXml
{
  public class NodeCamera:RawXml
  {
    const string Name = "NodeCamera";
    /// <summary>
    /// Element name of the camera node; NodeWorkScene uses the same "CameraSettings" text for its
    /// camera child.
    /// </summary>
    internal const string c_nodename = "CameraSettings";
    const string c_orientation = "Orientation";
    const string c_fieldofview = "FieldOfView";
    const string c_neardistance = "NearPlaneDistance";
    const string c_resx = "ResolutionX";
    const string c_resy = "ResolutionY";
    const string c_positionx = "PositionX";
    const string c_positiony = "PositionY";
    const string c_positionz = "PositionZ";
    const string c_lookx = "LookDirectionX";
    const string c_looky = "LookDirectionY";
    const string c_lookz = "LookDirectionZ";
    const string c_upx = "UpDirectionX";
    const string c_upy = "UpDirectionY";
    const string c_upz = "UpDirectionZ";

    /// <summary>
    /// Position and look-direction getters read through NeutralDbl, while the up vector and
    /// resolution getters read through ValueDbl; all of them write through SetValue.
    /// </summary>
    public double atFieldOfView { get { return NeutralDbl(c_fieldofview); } set { SetValue(c_fieldofview, value); } }
    public double atNearDistance { get { return NeutralDbl(c_neardistance); } set { SetValue(c_neardistance, value); } }
    public Model_Const.sollalix_Orientation atOrientation { get { return ValueEnum<Model_Const.sollalix_Orientation>(c_orientation); } set { SetValue(c_orientation, value); } }

    public double atPositionX { get { return NeutralDbl(c_positionx); } set { SetValue(c_positionx, value); } }
    public double atPositionY { get { return NeutralDbl(c_positiony); } set { SetValue(c_positiony, value); } }
    public double atPositionZ { get { return NeutralDbl(c_positionz); } set { SetValue(c_positionz, value); } }
    public double atDirectionX { get { return NeutralDbl(c_lookx); } set { SetValue(c_lookx, value); } }
    public double atDirectionY { get { return NeutralDbl(c_looky); } set { SetValue(c_looky, value); } }
    public double atDirectionZ { get { return NeutralDbl(c_lookz); } set { SetValue(c_lookz, value); } }
    public double atUpX { get { return ValueDbl(c_upx); } set { SetValue(c_upx, value); } }
    public double atUpY { get { return ValueDbl(c_upy); } set { SetValue(c_upy, value); } }
    public double atUpZ { get { return ValueDbl(c_upz); } set { SetValue(c_upz, value); } }
    public double atResolutionX { get { return ValueDbl(c_resx); } set { SetValue(c_resx, value); } }
    public double atResolutionY { get { return ValueDbl(c_resy); } set { SetValue(c_resy, value); } }

    /// <summary>
    /// Expects parResolution to hold at least two entries, width then height. A shorter or null
    /// array throws inside the try, so the method returns false, and any assignments made before
    /// the failure stay in the node.
    /// </summary>
    public bool ViewSetting(Model_Const.sollalix_Orientation parOrientation, double[] parResolution)
    {
      bool fnResult = false;
      try
      {
        atOrientation = parOrientation;
        atResolutionX = parResolution[0];
        atResolutionY = parResolution[1];
        // The near distance is a quarter of the stored width, for example 1920 / 4 = 480. It is
        // read back through atResolutionX, so it uses the value just written to the node.
        SetDefault(c_neardistance, atResolutionX / 4);
        fnResult = true;
      }
      catch(Exception ex)
      { ex.ShowException(Name, "ViewSetting"); }
      // The result is false only when an exception was caught and shown by ShowException; nothing
      // is rethrown to the caller.
      return fnResult;
    }

    /// <summary>
    /// Up is (0,1,0) and look is (0,0,-1), so by default the camera sits at the origin looking down
    /// negative Z.
    /// </summary>
    public NodeCamera(RawXml parRawXml) : base (parRawXml)
    {
      SetDefault(c_orientation, Model_Const.sollalix_Orientation.LandScape);
      SetDefault(c_fieldofview, 45);
      SetDefault(c_positionx, 0);
      SetDefault(c_positiony, 0);
      SetDefault(c_positionz, 0);
      SetDefault(c_lookx, 0);
      SetDefault(c_looky, 0);
      SetDefault(c_lookz, -1);
      SetDefault(c_upx, 0);
      SetDefault(c_upy, 1);
      SetDefault(c_upz, 0);
    }
  }
}
