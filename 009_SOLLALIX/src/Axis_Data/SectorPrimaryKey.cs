using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using System;
using System.Data;

namespace SOLLALIX.Axis_Data {
  /// <summary>
  /// Secteur de données contenant la primary d'une séquence
  /// </summary>
  /// <remarks>
  /// Hérite de <see cref="SectorNode"/>
  /// libère ses données par <see cref="Close"/>
  /// </remarks>
  public class SectorPrimaryKey : Model_Collection.SectorNode {
    private const string Name = "SectorPrimaryKey";

    /// <summary>
    /// Accéder à un élément de la clé primaire par index
    /// </summary>
    /// <param name="index">La position de la colonne dans la clé primaire</param>
    /// <returns>L'élément référencé ou null</returns>
    public RawColumn this[int index] { get { return ValueAs<RawColumn>(index); } }
    /// <summary>
    /// Accéder à un élément de la clé primaire par index
    /// </summary>
    /// <param name="key">Le nom de la colonne dans la clé primaire, case sensitive</param>
    /// <returns>L'élément référencé ou null</returns>
    public RawColumn this[string key] { get { return ValueAs<RawColumn>(key); } }

    /// <summary>
    /// The owning table supplies the columns, rows and DataTable; it is cleared by Close, after
    /// which members that read through it fail.
    /// </summary>
    private RawTable ndRawTable;
    /// <summary>
    /// Le secteur de field associé à ce secteur de données
    /// </summary>
    internal SectorField scField { get { return ndRawTable.scField; } }
    /// <summary>
    /// Accès à la structure interne du datatable
    /// </summary>
    private DataTable fwDataTable { get { return ndRawTable.fwDataTable; } }
    /// <summary>
    /// Donne la liste des colonnes csv de la clé primaire
    /// </summary>
    public string atPKeyName { get { return string.Join(",", ArrayKey()); } }
    /// <summary>
    /// Donne la liste des valeurs csv encodées de la clé primaire
    /// </summary>
    public string atPKeyValue { get { return string.Join(",", ArrayValue()); } }
    /// <summary>
    /// Créer un tableau des noeuds appartenant à la collection
    /// </summary>
    /// <returns>Une tableau de noeuds <see cref="RawColumn"/></returns>
    public RawColumn[] ArrayNode() { return ArrayOf<RawColumn>(); }
    /// <summary>
    /// Destruction d'un élément de la clé primaire
    /// </summary>
    /// <param name="parKey">Le nom de la colonne dans la clé primaire, case sensitive</param>
    public new void Delete(string parKey) {
      // After removing a key column, the DataTable's primary key is rebuilt so the two stay
      // consistent.
      base.Delete(parKey);
      Init();
    }
    /// <summary>
    /// Destruction d'un élément de la clé primaire
    /// </summary>
    /// <param name="parIndex">la position de la colonne dans la clé ou null</param>
    public new void Delete(int parIndex) {
      base.Delete(parIndex);
      Init();
    }
    /// <summary>
    /// Ajouter des entités dans le cadre de la définition de la clé primaire
    /// </summary>
    /// <param name="parKeyList">la liste des noms de colonnes en csv</param>
    /// <returns>True if success</returns>
    internal bool Add(string parKeyList) {
      bool wResult = false;
      try {
        // An empty or null list defines no columns and still counts as success.
        if (GearAux.Length(parKeyList) != 0) {
          wResult = Add(GearAux.CommaSplit(parKeyList, true));
        } else {
          wResult = true;
        }
      } catch (Exception e) {
        GearModelCore.ShowException(e, Name, "Add");
      }
      return wResult;
    }
    /// <summary>
    /// Ajouter des entités dans le cadre de la définition de la clé primaire
    /// </summary>
    /// <param name="parKey">La list des nom de colonnes</param>
    /// <returns>True if success</returns>
    internal bool Add(string[] parKey) {
      bool fSuccess = false;
      try {
        // Only names found in the table's columns are added; the false argument is passed on to
        // the column lookup.
        foreach (RawColumn eColumn in ndRawTable.scColumn.ArrayNode(parKey, false)) {
          Add(eColumn.atName, eColumn);
        }
        // The DataTable primary key is reset from the whole collection, not only from the columns
        // just added.
        fSuccess = Init();
      } catch (Exception e) {
        GearModelCore.ShowException(e, Name, "Add");
      }
      return fSuccess;
    }
    /// <summary>
    /// Fonction retournant un tableau de valeur des champs de la clé primaire 
    /// </summary>
    /// <returns>Le tableau de valeurs C# du contenu de la clé pour l'enregistrement courant</returns>
    public object[] ArrayValue() {
      return ArrayValue(ndRawTable.ndCurRow);
    }
    /// <summary>
    /// Fonction retournant un tableau de valeur des champs de la clé primaire 
    /// </summary>
    /// <param name="parRow">L'enregistrement ciblé</param>
    /// <returns>Le tableau de valeurs C# du contenu de la clé pour l'enregistrement courant</returns>
    public object[] ArrayValue(RawRow parRow) {
      int wCounter = -1;
      object[] wArray;
      try {
        // The array is sized from the key count and filled in key order, so position i matches
        // column i of atPKeyName.
        wArray = new object[ndCount];
        foreach (string eKey in ArrayKey()) {
          // Pre-increment indexing starting from -1 writes slots 0, 1, 2 and so on.
          wArray[wCounter += 1] = parRow.Value(eKey);
        }
      } catch (Exception e) {
        wArray = null;
        GearModelCore.ShowException(e, Name, "ArrayValue");
      }
      return wArray;
    }
    /// <summary>
    /// Récupérer l'identité de la clé primaire
    /// </summary>
    /// <returns>La colonne autoinc</returns>
    internal RawColumn AutoInc() {
      RawColumn wResult = null;
      try {
        RawColumn[] wColumnList = ArrayNode();
        int wIndex = 0;
        while (wIndex < wColumnList.Length) {
          RawColumn eColumn = wColumnList[wIndex];
          // Only the first auto-increment key column is returned; when there is none, the result
          // is null.
          if (eColumn.atIsAutoInc) {
            wResult = eColumn;
            break;
          }
          wIndex += 1;
        }
      } catch (Exception e) {
        wResult = null;
        GearModelCore.ShowException(e, Name, "AutoInc");
      }
      return wResult;
    }
    /// <summary>
    /// Créer une restriction formatée pour référence au RAW
    /// </summary>
    /// <param name="parRow">Clause ne contenant que la valeur courante en restriction</param>
    /// <param name="parFKey">Liste optionnelle des colonnes des clés étrangères alternées</param>
    /// <returns>null si error</returns>
    public string Where(int parRow, string[] parFKey) {
      //evite d'éxécuter une requête d'update qui serait masse s'il n'y rien dans parWhere
      if (parRow == -2) return "0 = 1";
      // With no rows there is nothing to match, so the returned filter matches no row at all.
      if (ndRawTable.scRow.ndCount == 0) return "0 = 1";
      return Where(ndRawTable[parRow], parFKey);
    }

    /// <summary>
    /// Créer une restriction formatée pour référence au RAW
    /// </summary>
    /// <param name="parRow">Clause ne contenant que la valeur courante en restriction</param>
    /// <returns>null si error</returns>
    public string Where(RawRow parRow) { return Where(parRow, null); }

    /// <summary>
    /// Créer une restriction formatée pour référence au RAW
    /// </summary>
    /// <param name="parRow">Clause ne contenant que la valeur courante en restriction</param>
    /// <param name="parFKey">Liste optionnelle des colonnes des clés étrangères alternées</param>
    /// <returns>null si error</returns>
    public string Where(RawRow parRow, string[] parFKey) {
      string wResult;
      try {
        string[] wKeyList = ArrayKey();
        // Without foreign key names the key's own column names are used. If names are given, the
        // list must be at least as long as the key, otherwise an exception makes the result null.
        if (parFKey == null) { parFKey = wKeyList; }
        RawIndex wStatement = new RawIndex();
        for(int i=0; i<wKeyList.Length; i++) {
          // Each name is paired with the row's SQL-formatted value at the same position, for
          // example "id = 5 AND code = 'A'".
          wStatement.Add(string.Format("{0} = {1}",parFKey[i],parRow.ValueSql(wKeyList[i])));
        }
        // With no key columns this yields an empty string, which restricts nothing.
        wResult = wStatement.Join(" AND ");
      } catch (Exception e) {
        wResult = null;
        GearModelCore.ShowException(e, Name, "Where");
      }
      return wResult;
    }

    /// <summary>
    /// Mettre à jour le contenu des colonnes en base RAW pour la gestion de la clé primaire
    /// </summary>
    /// <returns>True if success</returns>
    private bool Init() {
      bool fSuccess = false;
      int wCounter = -1;
      try {
        RawColumn[] wKeyColumn = ArrayNode();
        DataColumn[] wPKeyColumn = new DataColumn[wKeyColumn.Length];
        foreach (RawColumn eKeyColumn in wKeyColumn) {
          // The DataColumn order follows the collection order, which sets the DataTable key order.
          wPKeyColumn[wCounter += 1] = eKeyColumn.fwDataColumn;
        }
        // Assigning PrimaryKey throws when the existing rows hold duplicate or null key values;
        // the failure is reported and false is returned.
        fwDataTable.PrimaryKey = wPKeyColumn;
        fSuccess = true;
      } catch (Exception e) {
        GearModelCore.ShowException(e, Name, "Init");
      }
      return fSuccess;
    }
    /// <summary>
    /// Constructeur de la collection
    /// </summary>
    public SectorPrimaryKey(RawTable parRawTable) {
      ndRawTable = parRawTable;
      // The collection is seeded from the DataTable's existing primary key, without calling Init
      // again.
      foreach (DataColumn ePKeyColumn in fwDataTable.PrimaryKey) {
        Add(ePKeyColumn.ColumnName, new RawColumn(ePKeyColumn));
      }
    }

    public override void Close() {
      ndRawTable = null;
      base.Close();
    }
  }
}
