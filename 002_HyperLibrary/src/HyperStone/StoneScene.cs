/*
 * Wraps product data over RawXml. FileNaturalStone finds or creates a product sector under its
 * root, and SectorProduct keeps NodeProduct entries keyed by description. StoneSceneMenu binds the
 * common scene menu to a HyperStoneScene.
 */
namespace HyperStone
{
  using System;
  using SOLLALIX.Axis_Core;
  using SOLLALIX.Axis_Data;
  using SOLLALIX.Axis_Flatland;
  using SOLLALIX.Model_AppXml;
  using SOLLALIX.Model_Collection;
  using SOLLALIX.Model_Command;
  using SOLLALIX.Model_Const;
  using SOLLALIX.Model_Core;
  using SOLLALIX.Platform_2D;
  using SOLLALIX.Platform_Core;
  using SOLLALIX.Platform_Render;
  using SOLLALIX.View_AppXml;
  using SOLLALIX.View_Control;
  using HyperBook.Common;

  public class SectorProduct : RawXml
  {
    const string Name = "SectorProduct";

    internal const string c_sector = "SectorProduct";

    SectorNode scProduct { get; set; }

    public NodeProduct[] ArrayNode() 
      => scProduct . ArrayOf<NodeProduct>();


    /// <summary>
    /// Gets or creates the product node for the description and then registers it in the product
    /// sector under that same description.
    /// </summary>
    internal NodeProduct Add( string parDescription ) 
    { NodeProduct ndResult;

      try {
        ndResult 
          = GetOrAdd<NodeProduct>( parDescription );

        scProduct . Add( parDescription, ndResult );
      }
      catch(Exception) { throw; }
      return ndResult;
    }

    /// <summary>
    /// The sector indexes nodes by NodeProduct's node name and id constant, so ArrayNode and Add
    /// work only after this runs.
    /// </summary>
    public SectorProduct( RawXml parXml) : base( parXml )
      => scProduct  = SectorOf<NodeProduct>
                  ( 
                    NodeProduct . c_node, 
                    NodeProduct . c_id); 
  }

  public class FileNaturalStone : RawXml
  {
    const string Name = "FileNaturalStone"; 

    const string c_sector 
      = "NaturalStone";

    public SectorProduct scProduct { get; private set; }


    public NodeProduct[] ArrayNode() 
      => scProduct . ArrayNode();


    /// <summary>
    /// Shared by both constructors, so scProduct is set before ArrayNode is ever reached.
    /// </summary>
    bool init()
    {
      scProduct = GetOrAdd<SectorProduct>( SectorProduct . c_sector );
      return true;
    }


    public FileNaturalStone( RawXml parXml) 
      : base( parXml ) => init();

    /// <summary>
    /// Creates a new root named after c_sector as an XML node, then finds or adds its product
    /// sector.
    /// </summary>
    public FileNaturalStone() 
      : base( c_sector, sollalix_NodeType . XmlNodeName )
    => init();
  }

  public class StoneSceneMenu : CommonSceneMenu
  {
    const string Name = "StoneSceneMenu";

    const string c_export = "FlatExport";
  
    StoneEvaluator ndEvaluator
      => ndHyperScene . ndEvaluator as StoneEvaluator;
    DiceRender ndCubeRender
      => ndHyperScene . ndSollaLixScene . ndHyperApp . ndRender;


    public StoneSceneMenu( HyperStoneScene parHyperScene) 
      : base( parHyperScene ) { }

  }
}
