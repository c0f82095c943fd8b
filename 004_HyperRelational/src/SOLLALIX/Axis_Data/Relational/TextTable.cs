using System;
using System.Collections.Generic;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Axis_Data.Relational
{
    /// <summary>
    /// Reads a CSV, JSON or XML file into tables through the Model's importers: a CSV file gives one
    /// table named after the file; in JSON and XML every child of the root is a row of the table its
    /// name gives, with its attributes (or values) as the columns.
    /// </summary>
    public static class TextTable
    {
        private const string Name = "TextTable";

        /// <summary>
        /// The tables of the file, chosen by its extension; null when the file gives none.
        /// </summary>
        public static RawTable[] Parse(string parFileName)
        {
            RawTable[] retValue = null;
            try
            {
                switch (GearPath.FileExtension(parFileName).ToLower())
                {
                    case ".csv":
                        ImportCSV ndCsv = new ImportCSV();
                        if (ndCsv.InitFile(parFileName))
                            retValue = new RawTable[] { ndCsv.ParseTable(System.IO.Path.GetFileNameWithoutExtension(parFileName)) };
                        break;
                    case ".json":
                        JSonParser ndJson = new JSonParser();
                        if (ndJson.InitFile(parFileName))
                            retValue = ParseRows(ndJson.ParseAttributes("root"));
                        break;
                    case ".xml":
                        retValue = ParseRows(GearXml.ParseFile(parFileName));
                        break;
                }
            }
            catch (Exception err)
            {
                retValue = null;
                GearModelCore.ShowException(err, Name, "Parse");
            }
            return retValue != null && retValue.Length > 0 && retValue[0] != null ? retValue : null;
        }

        /// <summary>
        /// One table for each node name under the root; each key of a node is a column of its table.
        /// </summary>
        private static RawTable[] ParseRows(RawXml parRoot)
        {
            Dictionary<string, RawTable> scTable = new Dictionary<string, RawTable>();
            foreach (RawXml ndNode in parRoot.ArrayNode())
            {
                if (!scTable.TryGetValue(ndNode.atNodeName, out RawTable ndTable))
                {
                    scTable.Add(ndNode.atNodeName, ndTable = new RawTable(ndNode.atNodeName, string.Join(",", ndNode.ArrayKey())));
                    ndTable.SetField(ndTable.scColumn.ParseSector());
                }
                foreach (string sKey in ndNode.ArrayKey())
                    if (!ndTable.scColumn.ExistKey(sKey))
                        ndTable.scColumn.Add(ndTable.scField.Add(sKey));
                RawRow ndRow = ndTable.scRow.Create();
                foreach (string sKey in ndNode.ArrayKey())
                    ndRow[sKey] = ndNode.Value(sKey);
                ndRow.SaveRow();
            }
            return new List<RawTable>(scTable.Values).ToArray();
        }
    }
}
