/*
 * Represents one face entry of the XML model. Its typed properties map onto attributes for layout
 * (start column, start row and column count), scale, fill colour, opacity, aspect keeping, table
 * id, model position and texture type. atImagePath is a plain auto-property, so it is kept in
 * memory and never written to the node. SectorFace creates and collects these nodes under the
 * "NodeFace" element name, and its FirstPosition and LastPosition read the "ModelPosition"
 * attribute exposed here as atPosition.
 */
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_AppXml
{
  public class NodeFace:RawXml
  {
    const string Name = "NodeFace";
    const string c_colini = "ColumnInit";
    const string c_colcount = "ColumnCount";
    const string c_scalex = "ScaleX";
    const string c_scaley = "ScaleY";
    const string c_fillcolor = "FillColor";
    const string c_opacity = "Opacity";
    const string c_kpspct = "KeepAspect";
    const string c_rowini = "RowInit";
    public const string c_tableid = "TableId";
    /// <summary>
    /// SectorFace reads the same "ModelPosition" text as a literal, so both names must stay equal.
    /// </summary>
    public const string c_position = "ModelPosition";
    const string c_texture = "TextureType";
    internal const string c_node = "NodeFace";
    
    public string atImagePath { get; set; }

    public bool atKeepAspect { get { return ValueBool(c_kpspct); } set { SetValue(c_kpspct, value); } }
    public string atFillColor { get { return ValueStr(c_fillcolor); } set { SetValue(c_fillcolor, value); } }
    public double atOpacity { get { return NeutralDbl(c_opacity); } set { SetValue(c_opacity, value); } }
    /// <summary>
    /// The attribute name is written inline here instead of through a constant.
    /// </summary>
    public string atLastUpdate { get { return ValueStr("LastUpdate"); } set { SetValue("LastUpdate", value); } }
    public int atColumnInit { get { return ValueInt(c_colini); } set { SetValue(c_colini, value); } }
    public int atColumnCount { get { return ValueInt(c_colcount); } set { SetValue(c_colcount, value); } }
    public double atScaleX { get { return NeutralDbl(c_scalex); } set { SetValue(c_scalex, value); } }
    public double atScaleY { get { return NeutralDbl(c_scaley); } set { SetValue(c_scaley, value); } }
    public int atRowInit { get { return ValueInt(c_rowini); } set { SetValue(c_rowini, value); } }
    public string atTableId { get { return ValueStr(c_tableid); } set { SetValue(c_tableid, value); } }
    public int atPosition { get { return ValueInt(c_position); } set { SetValue(c_position, value); } }

    public Model_Const.sollalix_Texture atTexture { get { return ValueEnum<Model_Const.sollalix_Texture>(c_texture); } set { SetValue(c_texture, value); } }
    
    /// <summary>Cria um nó da estrutura ND-Tree , caso não existir</summary>
    /// <param name="parRoot">Estrutura XML hirárquica</param>
    /// <returns>Retorna uma cópia do nó criado</returns>    
    public NodeFace NodeCreate(RawXml parRoot)
    { return parRoot.NodeCreate<NodeFace>(c_node); }

    /// <summary>
    /// No defaults are seeded, so each attribute keeps whatever the wrapped node already holds.
    /// </summary>
    public NodeFace(RawXml parRawXml) : base(parRawXml)
    {  }
  }
}
