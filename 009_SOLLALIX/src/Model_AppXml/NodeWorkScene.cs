/*
 * Wraps the XML node for one work scene. The id, title, background image, opacity, lens colour,
 * instance number and link id are stored as attributes. The camera and the face sector are held as
 * object references that Close tears down. Orientation can only be set from derived classes. The
 * static NodeCreate asks the parent node to create a "NodeWorkScene" child and returns it typed.
 */
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Model_AppXml
{
  public class NodeWorkScene:RawXml
  {
    const string Name = "NodeWorkScene";
    /// <summary>
    /// Same element name as NodeCamera.c_nodename, so derived classes can find the camera child
    /// under it.
    /// </summary>
    protected const string c_nodecamera = "CameraSettings";

    public const string c_active = "IsActive";
    const string c_title = "WorkSceneTitle";
    const string c_custom = "CustomContent";
    const string c_orientation = "Orientation";
    const string c_instance = "Instance";
    const string c_linkid = "LinkId";
    internal const string c_backimage = "BackImage";
    internal const string c_backopacity = "BackOpacity";
    internal const string c_opacitycolor = "OpacityColor";
    internal const string c_id = "WorkSceneId";
    public const string c_node = "NodeWorkScene";
    
    /// <summary>
    /// Nothing in this class assigns ndCamera or scFace; they are released only in Close.
    /// </summary>
    public NodeCamera ndCamera;
    public string atCustomFileText { get; set; }
    public SectorFace scFace;

    public string atId { get { return ValueStr(c_id); } set { SetValue(c_id, value); } }
    public string atBackImage { get { return ValueStr(c_backimage); } set { SetValue(c_backimage, value); } }
    public string atBackLensColor { get { return ValueStr(c_opacitycolor); } set { SetValue(c_opacitycolor, value); } }
    public double atBackOpacity { get { return NeutralDbl(c_backopacity); } set { SetValue(c_backopacity, value); } }
    public int atInstance { get { return ValueInt(c_instance); } set { SetValue(c_instance, value); } }
    public string atLinkId { get { return ValueStr(c_linkid); } set { SetValue(c_linkid, value); } }
    public string atTitle { get { return ValueStr(c_title); } set { SetValue(c_title, value); } }

    /// <summary>
    /// The setter is protected, so outside callers can read the orientation but cannot change it.
    /// </summary>
    public Model_Const.sollalix_Orientation atOrientation { get { return ValueEnum<Model_Const.sollalix_Orientation>(c_orientation); } protected set { SetValue(c_orientation, value); } }

    /// <summary>Cria um nó da estrutura ND-Tree , caso não existir</summary>
    /// <param name="parRoot">Estrutura XML hirárquica</param>
    /// <returns>Retorna uma cópia do nó criado</returns>
    public static NodeWorkScene NodeCreate(RawXml parRoot)
    { return parRoot.NodeCreate<NodeWorkScene>(c_node); }

    public NodeWorkScene(RawXml parRawXml) : base(parRawXml)
    {
      // The default is stored as the string "false", not as a bool.
      SetDefault(c_active, "false");
    }
    
    /// <summary>
    /// Closes and clears the children before the base node. The null-conditional calls skip any
    /// child that was never assigned, and setting the fields to null makes a second Close harmless
    /// for them.
    /// </summary>
    public override void Close()
    {
      ndCamera?.Close();
      ndCamera = null;
      scFace?.Close();
      scFace = null;
      base.Close();
    }
  }
}
