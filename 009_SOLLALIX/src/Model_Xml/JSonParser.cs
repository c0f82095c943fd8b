namespace SOLLALIX.Model_Xml {
	using System;
	using System.IO;
	using System.Threading.Tasks;
	using SOLLALIX.Model_AppXml;
	using SOLLALIX.Model_Collection;
	using SOLLALIX.Model_Core;

	/// <summary>
	/// Turns JSON text into a RawXml tree by swapping strings, then objects and arrays, for
	/// "&lt;n&gt;" keys and parsing level by level.
	/// </summary>
	public class JSonParser {
		// S t r i n g   C o n s t a n t
		private const string Name = nameof(JSonParser);
		/// <summary>
		/// Matches a bracketed run with no closing bracket inside.
		/// </summary>
		private const string c_ptrn_array = @"\[([^\]]+)]";
		private const char c_quote = '"'; // Quote
		private const char c_classopen = '{';
		private const char c_classclose = '}';
		private const char c_arrayopen = '[';
		private const char c_arrayclose = ']';

		// D o m a i n   P r o p e r t i e s
		private string atContent { get; set; } // JSON Content

		// D o m a i n   F a c t o r i e s
		private RawKeyValue ndStringTable { get; set; }
		private RawRegExp ndRegExp { get; set; }

		//  M e t h o d
		// N o d e
		public RawXml ParseNodes() { return ParseXml("root", true); }
		public RawXml ParseNodes(string parRoot) { return ParseXml(parRoot, true); }
		// A t t r i b u t e s
		public T ParseAttributes<T>() { return ParseAttributes<T>(false); }
		/// <summary>
		/// When parSilent is true, a failure gives default(T) without reporting the exception.
		/// </summary>
		public T ParseAttributes<T>(bool parSilent) {
			T retValue = default(T);
			try {
				RawXml loRawXml = ParseXml("root", false);
				if (loRawXml != null) { retValue = GearReflection.CreateRawXml<T>(loRawXml); }
			} catch (Exception aoException) {
				retValue = default(T);
				if (!parSilent) { GearModelCore.ShowException(aoException, Name, "ParseAttributes"); }
			}
			return retValue;
		} // ParseAttributes...

		public RawXml ParseAttributes() { return ParseXml("root", false); }
		public RawXml ParseAttributes(string parRoot) { return ParseXml(parRoot, false); }

		/// <summary>
		/// Order matters: strings go first so braces or brackets inside them are not taken as
		/// structure, and objects go before arrays.
		/// </summary>
		private RawXml ParseXml(string parRootName, bool parAsNode) {
			RawXml retValue;
			try {
				atContent = atContent.Trim();
				if (!ExtractString()) { return null; }	// Extract and Table All Strings and Quoted Strings
				if (!ExtractDelimited(c_classopen, c_classclose)) { return null; }
				if (!ExtractDelimited(c_arrayopen, c_arrayclose)) { return null; }
				// RemFirstLast drops the outer braces of the whole document.
				retValue = ParseXml(null, parRootName, RemFirstLast(RemCrLf(atContent)), parAsNode);
			} catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "ParseXml");
			}
			return retValue;
		} // ParseXml...

		private RawXml ParseXml(RawXml parRoot, string parNode, string parContent, bool parAsNode) {
			string[] larValue;
			RawXml loTgtNode, retValue;
			try {
				if (parRoot == null) { retValue = GearXml.ParseNodeName(parNode); } // as Root Class...
				else { retValue = parRoot.NodeCreate(parNode); }
				// After the swaps each top-level pair holds no nested comma, so a plain split on
				// commas gives one key:value per item.
				string[] larNode = GearAux.Split(parContent, ",");
				foreach (string node in larNode) {
					// The key is looked up in the string table and must be a quoted string; a
					// value with no colon throws IndexOutOfRange and the whole level returns null.
					larValue = node.Split(':');
					string lcKey = ndStringTable.ValueStr(larValue[0].Trim());
					lcKey = RemFirstLast(lcKey);
					string lcValue = larValue[1].Trim();
					// A key for an object or array is looked up again, and its first character
					// picks the case below.
					if (lcValue[0] == '<') { lcValue = ndStringTable.ValueStr(lcValue); }
					switch(lcValue[0]) {
						case c_quote: // Value is String...
							lcValue = RemFirstLast(lcValue);
							Add(retValue, lcKey, lcValue, parAsNode);
							break;
						case c_classopen: // is Class (Table Row)
							lcValue = ParseClass(lcValue);
							// A nested object becomes a child node named after its key.
							loTgtNode = ParseXml(retValue, lcKey, lcValue, parAsNode); // Create Node
							retValue.NodeAdd(loTgtNode); // Add As Node
							break;
						case c_arrayopen: // is Array (Multiple Row)
							lcValue = RemFirstLast(RemCrLf(lcValue));
							larValue = GearAux.SyntaxSplit(lcValue);
							foreach (string lsRow in larValue) {
								// An object item is a key and becomes a child node; a string item
								// (a key too) or a plain number, logic or null item, which is no
								// key and resolves to "", is added as a value under the array's
								// key. Empty items are skipped.
								string lsItem = lsRow.Trim();
								lcValue = ndStringTable.ValueStr(lsItem);
								if (lcValue.Length > 0 && lcValue[0] == c_classopen) {
									loTgtNode = ParseXml(retValue, lcKey, ParseClass(lcValue), parAsNode);
									retValue.NodeAdd(loTgtNode);
								}
								else if (lsItem.Length > 0) {
									Add(retValue, lcKey, lcValue.Length == 0 ? lsItem : RemFirstLast(lcValue), parAsNode);
								}
							}
							break;
						default: // as Number, Logic, Null...
							Add(retValue, lcKey, lcValue, parAsNode);
							break;
					} // switch value type...
				} // for each un-nested node...
			} catch(IndexOutOfRangeException) { retValue = null; } // fatal error...
			catch (Exception aoException) {
				retValue = null;
				GearModelCore.ShowException(aoException, Name, "ParseXml", parContent);
			}
			return retValue;
		} // ParseXml...

		/// <summary>
		/// parAsNode chooses between child nodes and attributes on the current node; the result is
		/// always false.
		/// </summary>
		private bool Add(RawXml parNode, string parKey, string parValue, bool parAsNode) {
			bool retValue = false;
			try {
				parKey = ParseKey(parKey);
				parValue = ParseValue(parValue);
				if (parAsNode) { parNode.NodeAdd(parKey, parValue); }
				else { parNode.SetValue(parKey, parValue); }
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "Add"); }
			return retValue;
		} // Add...

		// S t r i n g   P a r s i n g
		private bool ExtractDelimited(char parOpen, char parClose) {
			bool retValue = false;
			try {
				int open;
				// The test is greater than zero, so the brace at index 0 that opens the document
				// is left in place.
				while ((open = atContent.LastIndexOf(parOpen)) > 0) {
					string content = atContent.Substring(open);
					// Cuts at the first closer after the opener, the matching one because inner
					// blocks are already swapped out.
					content = content.Remove(content.IndexOf(parClose) + 1);
					string key = string.Format("<{0}>", ndStringTable.SequentialKey());
					ndStringTable.Add(key, content);
					atContent = atContent.Replace(content, key);
				}
				retValue = true;
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "ExtractDelimited"); }
			return retValue;
		} // ExtractDelimited...

		private bool ExtractString() {
			bool retValue = false;
			try {
				foreach (MatchRegExp string_regexp in ndRegExp.ArrayNode()) {
					string key = string.Format("<{0}>", ndStringTable.SequentialKey());
					ndStringTable.Add(key, string_regexp.atContent);
					atContent = atContent.Replace(string_regexp.atContent, key);
				}
				retValue = true;
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "ExtractString"); }
			return retValue;
		} // ExtractString...

		private string ParseClass(string parContent) {
			string retValue;
			try {
				retValue = RemFirstLast(RemCrLf(parContent));
				if (retValue.IndexOf('[') < 0) { return retValue; }
				RawRegExp regexMatch = GearRegExp.MultiLine(retValue, c_ptrn_array);
				foreach (MatchRegExp mask in regexMatch.ArrayNode()) {
					string value = mask.atContent;
					// Commas inside a bracketed run become semicolons, so the comma split in
					// ParseXml does not break the array.
					if (value.IndexOf(',') > -1) { retValue = retValue.Replace(value, value.Replace(',', ';')); }
				}
			} catch (Exception aoException) {
				retValue = parContent;
				GearModelCore.ShowException(aoException, Name, "ParseClass");
			}
			return retValue;
		} // ParseClass...

		private string ParseKey(string parContent) {
			return GearBase.RemoveSpecial(parContent);
		} // ParseKey...

		private string ParseValue(string parContent) {
			parContent = parContent.Replace(@"\/", "/");
			parContent = parContent.Replace(@"\n", "\n");
			return parContent;
		} // ParseValue...

		private string RemFirstLast(string parContent) {
			try {
				int loLen;
				// Under three characters nothing is left between the delimiters, so "" or "{}"
				// become empty; a null gives the empty string as well.
				if ((loLen = GearAux.Length(parContent)) < 3) {
					parContent = string.Empty;
				} else {
					parContent = parContent.Substring(1, (loLen - 2));
				}

			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "RemFirstLast"); }
			return parContent;
		} // RemFirstLast...

		private string RemCrLf(string parContent) {
			return parContent?.Replace("\r", "").Replace("\n", "");
		} // RemCrLf...

		#region " --> Core Init "
		public bool InitByte(byte[] parByte) { return Init(GearAux.UTF8String(parByte)); }
		public async Task<bool> InitFileAsync(string parFileName) {
			var lcContent = await GearPath.ReadTextAsync(parFileName);
			return Init(lcContent);
		} // InitFileAsync...

		public async Task<bool> InitAsync(string parContent) { return await GearAsync.WaitBool(Init(parContent)); }
		public bool InitFile(string parFileName) { return Init(GearPath.ReadTextFile(parFileName)); }
		public bool Init(Stream parStream) { return Init(GearAux.UTF8String(parStream)); }
		public bool Init(string parContent) {
			bool retValue = false;
			try {
				atContent = parContent; // Initialise Content
				// A page starting with an HTML doctype is refused, and ndRegExp stays unset.
				if (atContent.StartsWith("<!DOCTYPE html>")) { return retValue; } // as not JSon File...
				ndRegExp = GearRegExp.ExtractQuote(atContent);
				retValue = true;
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "Init"); }
			return retValue;
		} // Init...
		#endregion

		// C o n s t r u c t o r
		public JSonParser() {
			ndStringTable = new RawKeyValue();
		} // JSonParser...
	}
}
