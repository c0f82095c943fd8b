/*
 * Keeps the collection of NodeFace children under a "SectorFace" XML element. Init builds scFace,
 * a SectorNode of the "NodeFace" children. The indexers and ndCount hide the base members and
 * redirect to scFace, so they throw until Init has run. Add registers a face both as an XML child
 * and in scFace under a sequential key.
 */
using System.Linq;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_AppXml
{
  public class SectorFace:RawXml
  {
    const string Name = "SectorFace";
    protected SectorNode scFace;
    protected const string c_node = "NodeFace";
    public const string c_sector = "SectorFace";

    /// <summary>
    /// The getter casts the stored entry to NodeFace through ValueAs, and the setter writes
    /// straight into scFace.
    /// </summary>
    new public NodeFace this[int index] { get { return scFace.ValueAs<NodeFace>(index); } set { scFace[index] = value; } }
    new public NodeFace this[string key] { get { return scFace.ValueAs<NodeFace>(key); } set { scFace[key] = value; } }

    /// <summary>
    /// Returns the smallest ModelPosition, or 0 when there are no faces; positions 3, 1 and 7 give
    /// 1.
    /// </summary>
    public int FirstPosition()
    { 
      int fnResult = 0;
      if (ndCount > 0)
        fnResult = scFace.ArrayColumnInt("ModelPosition").Min();
      return fnResult;
    }
    /// <summary>
    /// Returns the largest ModelPosition, or 0 when there are no faces; positions 3, 1 and 7 give
    /// 7.
    /// </summary>
    public int LastPosition()
    { 
      int fnResult = 0;
      if (ndCount > 0)
        fnResult = scFace.ArrayColumnInt("ModelPosition").Max();
      return fnResult;
    }

    /// <summary>
    /// Counts the faces held in scFace, not the base node's own entries.
    /// </summary>
    new public int ndCount { get { return scFace.ndCount; } }

    protected NodeFace Add(NodeFace parNodeFace)
    {
      // The node is attached to the XML first, then indexed in scFace, so both views hold the same
      // instance.
      NodeAdd(parNodeFace);
      ((RawKeyValue)scFace).Add(scFace.SequentialKey(), parNodeFace);
      return parNodeFace;
    }
    
    public NodeFace NodeCreate()
    { return base.NodeCreate<NodeFace>(c_node); }
    
    /// <summary>
    /// Creates the sector element under parRoot and passes true, so the returned sector is already
    /// initialised.
    /// </summary>
    public static SectorFace CreateNode(RawXml parRoot)
    { return new SectorFace(parRoot.NodeCreate(c_sector), true); }

    protected void Init<T>() where T: RawXml
    { scFace = SectorOf<T>(c_node, ""); }

    public SectorFace() : base(c_sector , sollalix_NodeType.XmlNodeName) 
    { Init<NodeFace>(); }

    /// <summary>
    /// When parInit is false, scFace stays null until Init is called.
    /// </summary>
    public SectorFace(RawXml parRawXml, bool parInit) : base(parRawXml) 
    {
      if (parInit)
        Init<NodeFace>();
    }


    public override void Close()
    {
      scFace?.Close();
      scFace = null;
      base.Close();
    }
  }
}
