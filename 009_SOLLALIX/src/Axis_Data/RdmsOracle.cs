using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;
using LibCrypto;
using System;
using Oracle.ManagedDataAccess.Client;

namespace SOLLALIX.Axis_Data {
  /// <summary>
  /// Classe RdmsOracle
  /// </summary>
  /// <remarks>
  /// Herda de: <see cref="IEdgeSql"/>
  /// 
  /// Type de données utilisés par le SGBD Oracle
  /// https://docs.oracle.com/en/database/oracle/oracle-database/18/sqlrf/Data-Types.html#GUID-A3C0D836-BADB-44E5-A5D4-265BA5968483
  /// </remarks>
  public class RdmsOracle : EdgeSqlRdms, IEdgeSql {
    // ** Constantes privées 
    private const string Name = "RdmsOracle";

    // ** Constantes de type
    private const string c_curdate  = "SYSDATE";
    /// <summary>
    /// Oracle type names passed to the syntax builder in its parameter order: binary, datetime,
    /// double, float, int, logical.
    /// </summary>
    private const string c_typebinary = "BLOB";
    private const string c_typedatetime = "DATE";
    private const string c_typedouble = "BINARY_DOUBLE";
    private const string c_typefloat = "BINARY_FLOAT";
    private const string c_typeint = "NUMBER(16)";
    /// <summary>
    /// Booleans are stored as a one-digit number, since this mapping gives no separate logical
    /// type.
    /// </summary>
    private const string c_typelogical = "NUMBER(1)";

    // ** Attributs Public
    /// <summary>La syntaxe du langage SQL</summary>
    public SqlSyntax ndSqlSyntax { get; private set; }

    /// <summary>
    /// Assigner le pointeur des messages de la procédure pour chargement des données initiales
    /// </summary>
    /// <param name="parActProgress">Le pointeur vers le message</param>
    /// <returns>Vrai si réussi</returns>
    public bool SetActMessage(ActProgressMessage parActProgress) { return ndSqlSyntax.SetActMessage(parActProgress); }

    /// <summary>
    /// Créer un ordre SQL d'insert dans un table RDMS
    /// </summary>
    /// <param name="parName">Le nom de la table</param>
    /// <param name="parScField">La collection des champs de la table à mettre à jour</param>
    /// <param name="parKeyValue">Les données à sauvegarder</param>
    /// <returns>La commande sql correspondante aux données</returns>
    public string ClauseInsert(string parName, SectorField parScField, IKeyValue[] parKeyValue) {
      // On any exception the result is an empty string, so callers must treat an empty return as
      // failure.
      string wResult;
      try {
        RawIndex wStatement = new RawIndex();
        // Each key/value set becomes its own INSERT statement; an empty array yields an empty
        // string.
        foreach (IKeyValue wIKeyValue in parKeyValue) {
          // Values are formatted through the Oracle syntax, so dates, blobs and quoting follow the
          // settings made in the constructor.
          RawKeyValue wRawKeyValue = GearRdms.FormatSql(ndSqlSyntax, parScField, wIKeyValue);
          wStatement.Add(GearRdms.ClauseInsert(parName, wRawKeyValue.ArrayKey(), wRawKeyValue.ArrayOf<string>()));
        }
        // Statements are joined with ";\n"; the last one carries no trailing semicolon.
        wResult = wStatement.Join(";\n");
      } catch (Exception e) {
        wResult = "";
        GearModelCore.ShowException(e, Name, "ClauseInsert");
      }
      return wResult;
    }

    /// <summary>
    /// Créer un ordre SQL sur une table RDMS
    /// </summary>
    /// <param name="parFieldList">Liste des noms de champs à afficher</param>
    /// <param name="parFrom">Table ou ordre select</param>
    /// <param name="parWhere">Clause optionnelle de restriction</param>
    /// <returns>La clause sql résultante</returns>
    public string ClauseSelect(string parFieldList, string parFrom, string parWhere) { return ClauseSelect(parFieldList, parFrom, parWhere, "", "", "", -1); }

    /// <summary>
    /// Créer un ordre SQL sur une table RDMS
    /// </summary>
    /// <param name="parFieldList">Liste des noms de champs à afficher</param>
    /// <param name="parFrom">Table ou ordre select</param>
    /// <param name="parWhere">Clause optionnelle de restriction</param>
    /// <param name="parOrderBy">Clause de tri</param>
    /// <returns>La clause sql résultante</returns>
    public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parOrderBy) { return ClauseSelect(parFieldList, parFrom, parWhere, "", "", parOrderBy, -1); }

    /// <summary>
    /// Créer un ordre SQL sur une table RDMS
    /// </summary>
    /// <param name="parFieldList">Liste des noms de champs à lire</param>
    /// <param name="parFrom">Table ou clause select</param>
    /// <param name="parOrderBy">Clause de tri</param>
    /// <param name="parLimitRows">Nombre maximum de lignes retournées par la requête</param>
    /// <returns>La clause sql résultante</returns>
    public string ClauseSelect(string parFieldList, string parFrom, string parOrderBy, int parLimitRows) { return ClauseSelect(parFieldList, parFrom, "", "", "", parOrderBy, parLimitRows); }

    /// <summary>
    /// Créer un ordre SQL select sur la base RDMS 
    /// </summary>
    /// <param name="parFieldList">Liste des noms de champs à lire</param>
    /// <param name="parFrom">Table ou ordre select</param>
    /// <param name="parWhere">Restriction optionnelle</param>
    /// <param name="parGroupBy">Clause de regroupement</param>
    /// <param name="parHaving">Clause de selection de regroupement</param>
    /// <param name="parOrderBy">Clause de tri</param>
    /// <returns>La phrase select comprenant l'ordre appelé</returns>
    public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy, string parHaving, string parOrderBy) {
      // This overload refuses an empty restriction; an unrestricted query has to go through the
      // overload taking a row limit.
      if (parWhere.Length == 0) { throw new Exception(); }
      return ClauseSelect(parFieldList, parFrom, parWhere, parGroupBy, parHaving, parOrderBy, -1);
    }
    /// <summary>
    /// Créer un ordre SQL select sur la base RDMS 
    /// </summary>
    /// <param name="parFieldList">Liste des noms de champs à lire</param>
    /// <param name="parFrom">La table ou l'ordre select</param>
    /// <param name="parWhere">La clause de restriction</param>
    /// <param name="parGroupBy">La clause de regroupement</param>
    /// <param name="parHaving">La clause de selection de regroupement</param>
    /// <param name="parOrderBy">La clause de tri</param>
    /// <param name="parLimitRows">Nombre maximum de lignes retournées par la requête</param>
    /// <returns>La phrase select comprenant l'ordre appelé</returns>
    public string ClauseSelect(string parFieldList, string parFrom, string parWhere, string parGroupBy, string parHaving, string parOrderBy, int parLimitRows) {
      // Clauses are kept in insertion order, which fixes the SQL keyword order SELECT, FROM,
      // WHERE, GROUP BY, HAVING, ORDER BY.
      RawKeyValue wStatement = new RawKeyValue();
      wStatement.Add("SELECT", parFieldList);
      // Without a FROM part only "SELECT list" is emitted, and every other clause is ignored.
      if (!string.IsNullOrWhiteSpace(parFrom)) {
        wStatement.Add("FROM", parFrom);
        // A row limit of zero or more is a ROWNUM condition of the WHERE clause.
        if (parLimitRows > -1) { parWhere = (parWhere.Length > 0 ? "(" + parWhere + ") AND " : "") + "ROWNUM <= " + parLimitRows; }
        wStatement.Add("WHERE", parWhere);
        wStatement.Add("GROUP BY", parGroupBy);
        wStatement.Add("HAVING", parHaving);
        wStatement.Add("ORDER BY", parOrderBy);
      }
      // Each clause is rendered as "keyword value" and the clauses are joined with spaces, for
      // example "SELECT a FROM t ORDER BY a".
      return wStatement.FormatList("{0} {1}", " ");
    }

    /// <summary>
    /// Créer une liste des champs utilisés pour le select SQL
    /// </summary>
    /// <param name="parScField">la collection des champs</param>
    /// <returns>la liste utilisée pour le select</returns>
    public string GetFieldList(SectorField parScField) {
      return GearRdms.GetFieldList(ndSqlSyntax, parScField);
    }

    /// <summary>
    /// Mettre un nom de table au foramt de la base de données
    /// </summary>
    /// <param name="parOwner">Le propriétaire de la table</param>
    /// <param name="parTable">Le nom de la table</param>
    /// <returns>Le nom formaté</returns>
    public string GetDbTable(string parOwner, string parTable) {
      return GearRdms.GetDbTable(ndSqlSyntax, parOwner, parTable);
    }

    /// <summary>
    /// Méthode permettant d'extraire une string pour blob
    /// </summary>
    /// <param name="parString">La string à parser</param>
    /// <returns>La string de l'équivalant en code hexa au format utilité par le moteur SQL</returns>
    public string ParseBlob(string parString) {
      return ParseBlob(GearAux.UTF8Bytes(parString));
    }

    /// <summary>
    /// Méthode permettant d'extraire une string pour blob
    /// </summary>
    /// <param name="parByte">Tableau d'octets à parser</param>
    /// <returns>La string de l'équivalant en code hexa au format utilité par le moteur SQL</returns>
    public string ParseBlob(byte[] parByte) {
      // The hex text is wrapped in Oracle's HEXTORAW('...'), for example bytes 0x01 0xFF give
      // HEXTORAW('01ff').
      return string.Format("HEXTORAW('{0}')", GearAux.ParseHexa(parByte));
    }

    /// <summary>
    /// Créer une clause SQL
    /// </summary>
    /// <param name="parWhere">Les noeuds contenant les clauses de conditions</param>
    /// <param name="parSuccess">Référence au succès</param>
    /// <returns>La clause de restriction formatée</returns>
    public string WhereClause(NodeWhere[] parWhere, ref bool parSuccess) { return ndSqlSyntax.WhereClause(parWhere, ref parSuccess); }

    // ** Interface IEdgeSql

    /// <summary>
    /// Créer un ordre SQL de création de table
    /// </summary>
    /// <param name="parName">Le nom de la table à créer</param>
    /// <param name="parScField">la collection des colonnes</param>
    /// <returns>L'ordre formaté prêt à l'emploi comment SQL</returns>
    public string CreateTable(string parName, SectorField parScField) {
      // This flag is set by DefaultValue when any column is auto-incremented, and the sequence
      // statement is then emitted.
      bool fAutoInc = false;
      string wResult = string.Empty;
      try {
        NodeField[] ListField = parScField.ArrayNode();
        string wPrimary;
        RawIndex ListCol = new RawIndex();
        foreach (NodeField eField in ListField) {
          // The default is computed per column, in column order, while the same flag is shared
          // across every column.
          ListCol.Add(GearRdms.CreateTableField(eField, ndSqlSyntax, eField.ValueBool("Required"), DefaultValue(parName, eField, ref fAutoInc)));
        }
        wPrimary = GearRdms.ConstraintPrimaryKey(parScField);
        // The primary key constraint goes after all the column definitions, and it is left out
        // when no key is defined.
        if (wPrimary.Length > 0) { ListCol.Add(wPrimary); }
        // For example, for table T this gives "CREATE TABLE T (\ncol1 ...,\ncol2 ...)".
        wResult = string.Format("CREATE TABLE {0} (\n{1})", parName, ListCol.Join(",\n"));
        if (fAutoInc) {
          // The sequence must exist before the table whose default refers to it, so its statement
          // is placed first.
          wResult = string.Format("CREATE SEQUENCE {0}_seq;\n", parName) + wResult;
        }
      } catch (Exception e) {
        // On failure the result stays empty, or holds only the part built before the exception was
        // thrown.
        GearModelCore.ShowException(e, Name, "CreateTable");
      }
      return wResult;
    }

    /// <summary>
    /// Créer un ordre SQL de suppréssion de table
    /// </summary>
    /// <param name="parName">Le nom de la table à détruire</param>
    /// <returns>L'ordre formaté prêt à l'emploi comment SQL</returns>
    public string DropTable(string parName) { return string.Format("DROP TABLE {0}", parName); }

    // ** Implémentation

    /// <summary>Récuperation de la valeur par défaut</summary>
    /// <param name="parName">Le nom de la table</param>
    /// <param name="parField">Le Noeud field producteur de la valeur</param>
    /// <param name="parSequence">Référence vrai si défini avec séquence</param>
    /// <returns>La valeur par défaut à appliquer</returns>
    private string DefaultValue(string parName, NodeField parField, ref bool parSequence) {
      string wResult;
      if (parField.atIsAutoInc) {
        // The sequence name is the table name plus "_seq", and it must match the name given in
        // CreateTable.
        wResult = string.Format("DEFAULT {0}_seq.nextval", parName);
        parSequence = true;
      } else {
        wResult = GearRdms.MapDefault(ndSqlSyntax, parField);
      }
      return wResult;
    }

    // ** Constructeur
    /// <summary>
    /// Constructeur de la classe
    /// </summary>
    public RdmsOracle() : base(OracleClientFactory.Instance, "SELECT {0}_seq.currval FROM dual") {
      ndSqlSyntax = GearRdms.CreateSyntax(this, c_typebinary, c_typedatetime, c_typedouble, c_typefloat, c_typeint, c_typelogical);
      ndSqlSyntax.atLikeCard = "%";
      ndSqlSyntax.atDateMsk = "yyyy-MM-dd";
      // Date literals are formatted with the mask above and then converted with TO_DATE, for
      // example TO_DATE('2020-01-31', 'yyyy-mm-dd').
      ndSqlSyntax.atDateSql = "TO_DATE('{0}', 'yyyy-mm-dd')";
      ndSqlSyntax.atDateCur = c_curdate;
      // Identifiers are wrapped in double quotes, which makes them case sensitive in Oracle.
      ndSqlSyntax.atHolder = "\"{0}\"";
      ndSqlSyntax.atOrderBySep = ", ";
    }

    public virtual void Close() {
      CloseConn();
      // Close can be called twice, because after the first call the syntax reference is null.
      if(ndSqlSyntax != null) {
        ndSqlSyntax.Close();
      }
      ndSqlSyntax = null;
    }
  }
}
