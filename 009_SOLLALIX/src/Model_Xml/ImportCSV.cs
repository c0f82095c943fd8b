namespace SOLLALIX.Model_Xml {
	using System;
	using System.IO;
	using SOLLALIX.Axis_Data;
	using SOLLALIX.Model_AppXml;
	using SOLLALIX.Model_Collection;
	using SOLLALIX.Model_Core;
	using SOLLALIX.Model_Const;

	/// <summary>
	/// Reads CSV text into a RawTable; the first line gives the field names and every later line
	/// becomes a row.
	/// </summary>
	public class ImportCSV {
		// S t r i n g   C o n s t a n t
		private const string Name = nameof(ImportCSV);
		/// <summary>
		/// A doubled quote inside a quoted field is swapped for this entity before quoted values
		/// are pulled out, so it cannot end the match early.
		/// </summary>
		private const string c_dblquote = "\"\"";
		private const string c_dblescapequote = "&quot;&quot;";

		// D o m a i n   P r o p e r t i e s
		private string atContent { get; set; } // CSV Content

		// D o m a i n   F a c t o r i e s
		private RawKeyValue ndStringTable { get; set; }

		//  M e t h o d
		// S t r i n g   P a r s i n g
		public RawTable ParseTable(string parName) {
			int liRowIdx = -1;
			RawTable retValue = null;			
			SectorField loTitle = null; // No Field Yet...

			try {
				// Quoted values must be replaced by keys before splitting, so commas inside quotes
				// do not split a column.
				if (!ExtractString()) { return null; } // Extract String Value
				foreach(string lsCSVRow in ContentSplit()) {
					string[] larCSVCol = GearAux.SyntaxSplit(lsCSVRow, false);
					// The first line sets the columns; the name is cleaned by RemoveSpecial and
					// the raw text becomes the label.
					if (loTitle == null) { // New Title...
						loTitle = new SectorField();
						foreach (string lsCSVCol in larCSVCol) { loTitle.Add(GearBase.RemoveSpecial(lsCSVCol), lsCSVCol);  }
						retValue = new RawTable(parName, loTitle); // New RawTable
					} else {
						// The column index restarts for every row, so the first cell goes to
						// column 0.
						liRowIdx = -1;
						RawRow loRow = retValue.scRow.Create();
						foreach(string lsCSVCol in larCSVCol) {
							string lcCSVValue = lsCSVCol;
							// Cells starting with "<K" are keys from ExtractString and are swapped
							// back for their unquoted text.
							if (lcCSVValue.StartsWith("<K")) {
								lcCSVValue = ndStringTable.ValueStr(lcCSVValue);
							} // if have quoted value...
							loRow[liRowIdx = (liRowIdx + 1)] = lcCSVValue;
						} // foreach col...
						loRow.SaveRow();
					}
				} // for each CSV Line...
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "ParseTable"); }
			return retValue;
		} // ParseTable...

		// UTIL
		// S t r i n g   P a r s i n g
		private bool ExtractString() {
			bool retValue = false;
			try {
				// Example: "a""b" becomes "a&quot;&quot;b" before the quote match.
				atContent = atContent.Replace(c_dblquote, c_dblescapequote); // Replace Double Quote...
				foreach (string csvRow in ContentSplit()) {
					RawRegExp matchCol = GearRegExp.ExtractQuote(csvRow);
					foreach (MatchRegExp matchStr in matchCol.ArrayNode()) {
						string value = matchStr.atContent;
						// A value already replaced by an earlier, identical match is no longer in
						// the content and gets no second key.
						if (atContent.IndexOf(value) != -1) {
							string key = ndStringTable.SequentialKey("<K_{0}>");
							atContent = atContent.Replace(value, key);
							value = value.Replace(c_dblescapequote, "\"");
							// Drops the surrounding quotes, so "x,y" is stored as x,y.
							ndStringTable.Add(key, value.Substring(1, value.Length - 2));
						}
					}
				} // foreach row of CSV data...
				// Any escaped pair still left outside a quoted value is removed.
				atContent = atContent.Replace(c_dblescapequote, ""); // Remove Escaped Quote...
				retValue = true;
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "ExtractString"); }
			return retValue;
		} // ExtractString...

		private string[] ContentSplit() {
			// Carriage returns are stripped first, so both CRLF and LF line endings split into the
			// same lines.
			return GearAux.Split(atContent.Replace("\r", ""), "\n");
		} // ContentSplit...

		#region " --> Core Init "
		public bool InitFile(string parFileName) { return Init(GearPath.ReadTextFile(parFileName)); }
		internal bool Init(Stream parStream) { return Init(GearAux.UTF8String(parStream)); }
		private bool Init(string parContent) {
			bool retValue = false;
			try {
				atContent = parContent;
				retValue = true;
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "Init"); }
			return retValue;
		} // Init...
		#endregion
		// C o n s t r u c t o r
		public ImportCSV() {
			ndStringTable = new RawKeyValue();
		} // ImportCSV...

		// D e s t r u c t o r
		public virtual void Close() {
			ndStringTable?.Close();
			ndStringTable = null;
		} // Close...
	}
}
