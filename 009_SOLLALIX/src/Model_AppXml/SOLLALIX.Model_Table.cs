/*
 * RawXml wraps one XmlNode of an XmlDocument and offers two views of it. As a tree, it supports
 * child lookup, creation, insertion, removal and conversion to typed subclasses through
 * GearReflection; as a key/value record, it goes through ndXmlKeyValue, an XmlKeyValue built over
 * the same node. Init is the one place that binds the node, the key/value view and ndRoot, the
 * wrapper from which this one was reached, and every constructor that obtains a node goes through
 * it. Wrappers are cheap views: indexers and ArrayNode create fresh RawXml objects over existing
 * nodes. Nodes are created detached by NodeCreate and join the tree only through NodeAdd. Most
 * operations report exceptions through GearModelCore.ShowException and return null, false or
 * default instead of throwing.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using System.Xml;
using System.Linq;
using CollInnerHTML = System.Collections.Generic.KeyValuePair<string ,string>;

namespace SOLLALIX.Model_AppXml
{
	//----------------------------------------------------------------------------
	public class RawXml : IKeyValue
	//----------------------------------------------------------------------------
	{
		//--------
		private const string         Name                 = "RawXml";
		//--------
		//--------
		internal const string        c_rowidkeyvalue      = "key";
		internal const string        c_sectorkeyvalue     = "SectorKeyValue";
		//--------

		//--------
		protected internal XmlNode   fwXmlNode            {get; set;}
		//--------
		protected XmlDocument        fwXmlDoc             { get { return fwXmlNode.OwnerDocument; } }
		//--------

		//--------
		public RawXml                ndRoot               {get; private set;}
		//--------

		//--------
		public bool                  atInitError          { get { return (fwXmlNode == null); } }
		//--------

		//--------
		public int          ndCount { get { return fwXmlNode.ChildNodes.Count; } }
		//--------

		//--------
		public new RawXml this[int index]
		//--------
		{
			get
			{
				// Wraps the child at this index in the raw ChildNodes list, so whitespace, text
				// and comment nodes count too; past the end, the list yields null, which is
				// wrapped as is.
				var ndRoot    = this;
				var fwXmlNode = ndRoot.fwXmlNode.ChildNodes[index];
				return (new RawXml(ndRoot, fwXmlNode));
			}
		}
		//--------

		//--------
		public new RawXml this[string parKey]
		//--------
		{
			get
			{
				var    ndRoot    = this;
				// XmlNode's string indexer returns the first child element with this name, or
				// null; a wrapper is made only when a child is found, so a missing child gives
				// null rather than an empty wrapper.
				XmlNode fwXmlNode = ndRoot.fwXmlNode[parKey];
				RawXml    ndXml     = null;

				if (fwXmlNode != null)
				{
					ndXml = new RawXml(ndRoot, fwXmlNode);
				}

				return ndXml;
			}
		}
		//--------

		//--------
		public string                atNodeName           { get { return fwXmlNode.Name;} }
		//--------

		//--------
		public  string  atContent
		//--------
		{
			get { return fwXmlNode.InnerText; }
			set { fwXmlNode.InnerText = value; }
		}
		//--------

		//--------
		public  string  atXmlContent
		//--------
		{
			get{ return fwXmlNode.InnerXml; }
			set{ fwXmlNode.InnerXml = value; }
		}
		//--------

		//--------
		public  string  atNodeContent
		//--------
		{
			get { return fwXmlNode.OuterXml; }
		}
		//--------

		//--------
		public  string  atXmlDocument
		//--------
		{
			get { return fwXmlDoc.OuterXml; }
		}
		//--------

		//--------
		public RawKeyValue GetscKeyValue()
		//--------
		{
			// Reads this node's NodeKeyValue children back into a RawKeyValue, the inverse of
			// SetscKeyValue.
			return GetscKeyValue(this, "NodeKeyValue");
		}
		//--------

		//--------
		public RawXml GetNode (int parIndex)
		//--------
		{
			return this[parIndex];
		}
		//--------

		//--------
		public T GetNode<T>(int parIndex)
		//--------
		{
			// Uses the raw ChildNodes numbering, the same as this[int], not the filtered order of
			// ArrayNode.
			return GearReflection.CreateRawXml<T>(this, fwXmlNode.ChildNodes[parIndex]);
		}
		//--------

		//--------
		public T GetNode<T>(string parKey)
		//--------
		{
			return this.GetNode<T>(parKey, false);
		}
		//--------

		//--------
		public T GetNode<T>(string parKey, bool parCheck)
		//--------
		{
			// With parCheck set, a missing child yields default(T); without it, the null node is
			// handed on to GearReflection.CreateRawXml.
			if (parCheck && (fwXmlNode[parKey] == null))
				return (default(T));

			return GearReflection.CreateRawXml<T>(this, fwXmlNode[parKey]);
		}
		//--------

		//--------
		public RawXml[] ArrayNode()
		//--------
		{
			try
			{
				RawIndex scXml = new RawIndex();

				foreach (XmlNode ndXmlChild in fwXmlNode.ChildNodes)
				{
					// Whitespace nodes are dropped, but comments and text nodes are kept, and each
					// wrapper gets this node as ndRoot. On any exception the error is reported and
					// null is returned, so callers iterating the result must allow for null.
					if (!ndXmlChild.Name.IsEqualStr("#whitespace"))
					{
						scXml.Add(new RawXml(this, ndXmlChild));
					}
				}

				return scXml.ArrayOf<RawXml>();
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "ArrayNode");
				return null;
			}
		}
		//--------

		//--------
		public T[] ArrayOf<T>()
		//--------
		{
			try
			{
				RawIndex scXml = new RawIndex();

				foreach (XmlNode ndXmlChild in fwXmlNode.ChildNodes)
				{
					if (ndXmlChild.Name != "#whitespace")
					{
						// Same filter as ArrayNode, but each child is converted to T through
						// GearReflection.
						scXml.Add(GearReflection.CreateRawXml<T>(this, ndXmlChild));
					}
				}

				return scXml.ArrayOf<T>();
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "ArrayOf");
				return null;
			}
		}
		//--------

		//--------
		public bool ExistNode (string parNodeName)
		//--------
		{
			return this[parNodeName] != null;
		}
		//--------

		//--------
		public T FindByKey<T> (string parKey, string parValue)
		//--------
		{
			try
			{
				RawXml ndXml = this.FindByKey(parKey, parValue);

				if (ndXml != null)
				{
					// The match is converted to the requested subclass; no match or an error gives
					// default(T).
					return (ndXml.CreateRawXml<T>());
				}
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "FindByKey");
			}

			return (default(T));
		}
		//--------

		//--------
		public RawXml FindByKey (string parKey, string parValue)
		//--------
		{
			try
			{
				foreach (RawXml ndXml in this.ArrayNode())
				{
					// Comments are skipped before the value test. The first child whose field
					// parKey equals parValue is returned and later matches are ignored; no match
					// or an error gives null.
					if (!ndXml.atNodeName.Equals("#comment") &&
						 ndXml.IsEqualStr(parKey, parValue))
					{
						return (ndXml);
					}
				}
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "FindByKey");
			}

			return (null);
		}
		//--------

		//--------
		public SectorNode SectorOf<T>(string parNodeName, string parKey) where T : RawXml
		//--------
		{
			// The two arguments go on as element name and row-id field with an empty filter, so
			// every child with that name is taken.
			return (SectorOf<T>(parNodeName, parKey, ""));
		}
		//--------

		//--------
		public SectorNode SectorOf<T>(string parKey, string parRowId, string parWhere) where T : RawXml
		//--------
		{
			// keyValue is declared outside the try so the error report names the key that was
			// being processed when the failure happened.
			string keyValue = "";
			try
			{
				var scXmlFilter = new XmlRawFilter(parWhere);
				var scXml      = new SectorNode();

				foreach (XmlNode ndXmlChild in fwXmlNode.ChildNodes)
				{
					// Only direct children whose name matches parKey are considered; deeper
					// descendants are not searched.
					if (ndXmlChild.Name.IsEqualStr(parKey))
					{
						T ndXml = GearReflection.CreateRawXml<T>(this, ndXmlChild);

						if (scXmlFilter.IsMatch(ndXml))
						{
							keyValue = "";
							// Rows are keyed by their parRowId field. When no field is named, or
							// the value is empty, the sector supplies a SequentialKey instead:
							// three rows with ids A, empty and C are keyed A, a sequential key and
							// C.
							if (parRowId.Length > 0)
							{
								keyValue = ndXml.ndXmlKeyValue.ValueStr(parRowId);
							}

							if (keyValue.Length == 0)
							{
								keyValue = scXml.SequentialKey();
							}

							scXml.Add(keyValue, ndXml);
						}
					}
				}
				return scXml;
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "SectorOf", keyValue);
				return null;
			}
		}

		//--------
		public string ParseJSon()
		//--------
		{
			try
			{
				// Text content is a JSON string; it has no attributes or children.
				if (fwXmlNode is XmlCharacterData)
				{
					return "\"" + fwXmlNode.Value + "\"";
				}
				var scJson = new RawIndex();
				// This node's own key/value pairs become JSON members with quoted string values:
				// pairs id=7 and n=x give "id": "7", "n": "x".
				string jsonField = ndXmlKeyValue.FormatList("\"{0}\": \"{1}\"", ", ", "");
				if (jsonField.Length > 0)
				{
					scJson.Add(jsonField);
				}

				// Child members follow the pairs, and each child is rendered recursively by
				// ParseJSon inside JSonArray.
				jsonField = JSonArray();
				if (jsonField.Length > 0)
				{
					scJson.Add(jsonField);
				}

				jsonField = scJson.Join(", ");

				// The braces are added around whatever the joined parts are, with no further
				// check.
				jsonField = "{" + jsonField + "}";

				return jsonField;
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "ParseJSon");
				return "";
			}
		}
		//--------

		//--------
		private string JSonArray ()
		//--------
		{
			// i is the write position into keyArray, which is reused in place to hold the
			// formatted members.
			int i= -1;
			string jsonField = "";
			try
			{
				var ndXmlArray = ArrayNode();
				// No children means no members, and the caller then adds nothing.
				if (ndXmlArray.Length == 0)
				{
					return (jsonField);
				}

				var scJSon = new SectorNode();
				foreach (var ndXml in ndXmlArray)
				{
					// Children are grouped by node name, so a repeated name collects the rendered
					// JSON of all its children in one RawIndex.
					if (!scJSon.ExistKey(ndXml.atNodeName))
					{
						scJSon.Add(ndXml.atNodeName, new RawIndex());
					}

					scJSon.ValueAs<RawIndex>(ndXml.atNodeName).Add(ndXml.ParseJSon());
				}

				string[] keyArray = scJSon.ArrayKey();
				foreach (var key in keyArray)
				{
					var jsonEntity = scJSon.ValueAs<RawIndex>(key);
					// A name seen more than once is collapsed into a JSON array written into slot
					// 0, and only slot 0 is emitted below. Children B, B and C give "B": [{...},
					// {...}] and "C": {...}.
					if (jsonEntity.ndCount > 1)
					{
						jsonEntity[0] = "[" + jsonEntity.Join(", ") + "]";
					}

					// Each slot is overwritten only after the foreach has read the key at that
					// same position, so the array can hold the output.
					keyArray[++i] = string.Format("\"{0}\": {1}", key, jsonEntity.ValueStr(0));
				}

				if (keyArray.Length > 0)
				{
					jsonField = String.Join(", ", keyArray);
				}
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "JSonArray");
			}
			return (jsonField);
		}
		//--------

		//--------
		public bool Save(string parFileName)
		//--------
		{
			bool blnReturn = false;

			try
			{
				// Saves the whole owner document, not just this node; after an error is reported,
				// false is returned.
				fwXmlDoc.Save(parFileName);
				blnReturn = true;
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "Save");
			}

			return (blnReturn);
		}
		//--------

		//--------
		public void AddBefore (RawXml parNewNode)
		//--------
		{
			// The new node is inserted as a sibling through the parent and is not imported here,
			// so it must already belong to this document; NodeAdd is the method that imports.
			fwXmlNode.ParentNode.InsertBefore(parNewNode.fwXmlNode, fwXmlNode);
		}
		//--------

		//--------
		public void AddAfter (RawXml parNewNode)
		//--------
		{
			fwXmlNode.ParentNode.InsertAfter(parNewNode.fwXmlNode, fwXmlNode);
		}
		//--------

		//--------
		public void ReplaceNode (RawXml parNewNode)
		//--------
		{
			fwXmlNode.ParentNode.ReplaceChild(parNewNode.fwXmlNode, fwXmlNode);
		}
		//--------

		//--------
		public RawXml GetOrAdd (string parNodeName)
		//--------
		{
			return GetOrAdd<RawXml>(parNodeName);
		}

		//--------
		protected T GetOrAdd<T>(string parNodeName) where T : RawXml
		//--------
		{
			T ndXml = null;

			// The child is looked up by name and the first match is used; if it is missing, or its
			// conversion to T yields null, a new child is created and appended.
			if (this[parNodeName] != null)
			{
				ndXml = this[parNodeName].CreateRawXml<T>();
			}

			if (ndXml == null)
			{
				ndXml = this.NodeCreate<T>(parNodeName);
				NodeAdd(ndXml);
			}

			return (ndXml);
		}
		//--------

		//--------
		public T NodeAdd<T>(string parKey)   where T : RawXml
		//--------
		{
			return this.NodeAdd<T>(parKey, null);
		}
		//--------

		//--------
		public T NodeAdd<T>(string parKey, IKeyValue parKeyValue) where T : RawXml
		//--------
		{
			try
			{
				T ndXml = NodeCreate<T>(parKey);
				if (parKeyValue != null)
				{
					// Values are copied in before the node is attached, so it joins the tree
					// already filled.
					ndXml.Update(parKeyValue);
				}
				NodeAdd(ndXml);

				return ndXml;
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "NodeAdd");
				return (default(T));
			}
		}
		//--------

		//--------
		public RawXml NodeAdd (string parNodeName, string parContent)
		//--------
		{
			return (NodeAdd(NodeCreate(parNodeName, parContent)));
		}
		//--------

		//--------
		public RawXml NodeAdd (string parNodeName)
		//--------
		{
			return (NodeAdd(NodeCreate(parNodeName)));
		}
		//--------

		//--------
		public RawXml NodeAdd(RawXml parRawXml)
		//--------
		{
			if (parRawXml == null)
			{
				// A null node is passed straight back, which lets NodeAdd(NodeCreate(...)) chains
				// pass on a failed creation as null.
				return (parRawXml);
			}

			// XmlDocument compares by reference here. A node from another document must be
			// deep-imported before AppendChild, which otherwise throws; parRawXml is rebound to
			// the imported copy, and the original node is left in its own document.
			if (!fwXmlDoc.Equals(parRawXml.fwXmlDoc))
			{
				parRawXml.Init(this,
				               fwXmlDoc.ImportNode(parRawXml.fwXmlNode, true));
			}

			fwXmlNode.AppendChild(parRawXml.fwXmlNode);

			// ndRoot is set after appending, so the wrapper points at its new parent whether or
			// not it was imported.
			parRawXml.ndRoot = this;

			return (parRawXml);
		}
		//--------

		//--------
		public T NodeCreate<T>(string parNodeName)
		//--------
		{
			try
			{
				// Creates a detached element and converts it to T; nothing is added to the tree.
				return (NodeCreate(parNodeName).CreateRawXml<T>());
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "NodeCreate");
				return (default(T));
			}
		}
		//--------

		//--------
		public RawXml NodeCreate(string parNodeName, string parContent)
		//--------
		{
			try
			{
				RawXml ndXml = NodeCreate(parNodeName);
				ndXml.atContent = parContent;
				return (ndXml);
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "NodeCreate");
				return (null);
			}
		}
		//--------

		//--------
		public T NodeCreate<T>(string parText, sollalix_NodeType parNodeType)
		//--------
		{
			try
			{
				if (parNodeType == sollalix_NodeType.XmlContent)
				{
					if (!string.IsNullOrWhiteSpace(fwXmlNode.NamespaceURI))
					{
						// When this node has a namespace, the text is wrapped in a Root element
						// that declares it as the default, so unprefixed elements in the text take
						// this node's namespace before the content is parsed into T.
						parText = string.Format("<Root xmlns=\"{0}\">{1}</Root>", fwXmlNode.NamespaceURI,  parText);
					}
					return GearXml.ParseContent<T>(GearXml.ParseContent(parText).atXmlContent);
				}
				else
				{
					// Any other node type treats parText as an element name.
					return NodeCreate<T>(parText);
				}
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "NodeCreate");
				return (default(T));
			}
		}
		//--------

		//--------
		public RawXml NodeCreate(string parNodeName)
		//--------
		{
			// The element is made in this node's document and namespace but stays detached, and
			// its wrapper has no ndRoot until NodeAdd sets one.
			return (new RawXml(fwXmlDoc.CreateNode(XmlNodeType.Element, parNodeName, fwXmlNode.NamespaceURI)));
		}
		//--------

		//--------
		public bool Delete(RawXml parRawXml)
		//--------
		{
			// Returns true whenever it returns; XmlNode.RemoveChild throws if parRawXml is not a
			// child of this node.
			fwXmlNode.RemoveChild(parRawXml.fwXmlNode);
			return (true);
		}
		//--------

		//--------
		public void DeleteAll()
		//--------
		{
			// XmlNode.RemoveAll removes the child nodes and, for an element, its attributes as
			// well.
			fwXmlNode.RemoveAll();
		}
		//--------

		//--------
		public XmlKeyValue ndXmlKeyValue { get; set; }
		//--------

		//--------
		public int atCount { get { return ndXmlKeyValue.atCount; } }
		//--------

		//--------
		public string[] ArrayKey ()
		//--------
		{
			// This and the accessors below, up to SetValue, forward to ndXmlKeyValue, which Init
			// builds over this node, so they read and write the same node that the tree methods
			// work on.
			return ndXmlKeyValue.ArrayKey();
		}
		//--------

		//--------
		public object[] ArrayValue ()
		//--------
		{
			return ndXmlKeyValue.ArrayValue();
		}
		//--------

		//--------
		public string FormatValue(NodeField parField)
		//--------
		{
			// Looks up the value by the field's name and lets GearAux.FormatValue apply that
			// field's formatting.
			return (GearAux.FormatValue(ndXmlKeyValue.Value(parField.atName), parField));
		}
		//--------

		//--------
		public bool ExistKey (string parKey)
		//--------
		{
			return ndXmlKeyValue.ExistKey(parKey);
		}
		//--------

		//--------
		public object Value (int parIndex)
		//--------
		{
			return ndXmlKeyValue.Value(parIndex);
		}
		//--------

		//--------
		public object Value (string parKey)
		//--------
		{
			return ndXmlKeyValue.Value(parKey);
		}
		//--------

		//--------
		public bool ValueEquals (int parIndex, object parValue)
		//--------
		{
			return ndXmlKeyValue.ValueEquals(parIndex, parValue);
		}
		//--------

		//--------
		public bool ValueEquals (string parKey, object parValue)
		//--------
		{
			return ndXmlKeyValue.ValueEquals(parKey, parValue);
		}
		//--------

		//--------
		public bool IsEqualStr (string parKey, object parValue)
		//--------
		{
			return ndXmlKeyValue.IsEqualStr(parKey, parValue);
		}
		//--------

		//--------
		public bool ValueBool (int parIndex)
		//--------
		{
			return ndXmlKeyValue.ValueBool(parIndex);
		}
		//--------

		//--------
		public bool ValueBool (string parKey)
		//--------
		{
			return ndXmlKeyValue.ValueBool(parKey);
		}
		//--------

		//--------
		public DateTime ValueDateTime (int parIndex)
		//--------
		{
			return ndXmlKeyValue.ValueDateTime(parIndex);
		}
		//--------

		//--------
		public DateTime ValueDateTime (string parKey)
		//--------
		{
			return ndXmlKeyValue.ValueDateTime(parKey);
		}
		//--------

		//--------
		public double ValueDbl (int parIndex)
		//--------
		{
			return ndXmlKeyValue.ValueDbl(parIndex);
		}
		//--------

		//--------
		public double ValueDbl (string parKey)
		//--------
		{
			return ndXmlKeyValue.ValueDbl(parKey);
		}
		//--------

		//--------
		public double NeutralDbl (int parIndex)
		//--------
		{
			return ndXmlKeyValue.NeutralDbl(parIndex);
		}
		//--------

		//--------
		public double NeutralDbl (string parKey)
		//--------
		{
			return ndXmlKeyValue.NeutralDbl(parKey);
		}
		//--------

		//--------
		public float ValueFlt (int parIndex)
		//--------
		{
			return ndXmlKeyValue.ValueFlt(parIndex);
		}
		//--------

		//--------
		public float ValueFlt (string parKey)
		//--------
		{
			return ndXmlKeyValue.ValueFlt(parKey);
		}
		//--------

		//--------
		public T ValueEnum<T> (int parIndex)
		//--------
		{
			return ndXmlKeyValue.ValueEnum<T>(parIndex);
		}
		//--------

		//--------
		public T ValueEnum<T> (string parKey)
		//--------
		{
			return ndXmlKeyValue.ValueEnum<T>(parKey);
		}
		//--------

		//--------
		public int ValueInt (int parIndex)
		//--------
		{
			return ndXmlKeyValue.ValueInt(parIndex);
		}
		//--------

		//--------
		public int ValueInt (string parKey)
		//--------
		{
			return ndXmlKeyValue.ValueInt(parKey);
		}

		//--------
		public long ValueLng (int parIndex)
		//--------
		{
			return ndXmlKeyValue.ValueLng(parIndex);
		}

		//--------
		public long ValueLng (string parKey)
		//--------
		{
			return ndXmlKeyValue.ValueLng(parKey);
		}
		//--------

		//--------
		public string ValueStr (int parIndex)
		//--------
		{
			return ndXmlKeyValue.ValueStr(parIndex);
		}
		//--------

		//--------
		public string ValueStr (string parKey)
		//--------
		{
			return ndXmlKeyValue.ValueStr(parKey);
		}
		//--------

		//--------
		public int ValueLength (int parIndex)
		//--------
		{
			return ndXmlKeyValue.ValueLength(parIndex);
		}
		//--------

		//--------
		public int ValueLength (string parKey)
		//--------
		{
			return ndXmlKeyValue.ValueLength(parKey);
		}
		//--------

		//--------
		public string RemoveSpecial (int parIndex)
		//--------
		{
			return ndXmlKeyValue.RemoveSpecial(parIndex);
		}
		//--------

		//--------
		public string RemoveSpecial (string parKey)
		//--------
		{
			return ndXmlKeyValue.RemoveSpecial(parKey);
		}
		//--------

		//--------
		public void Update(IKeyValue parKeyValue)
		//--------
		{
			ndXmlKeyValue.Update(parKeyValue);
		}
		//--------

		//--------
		public void Update(IKeyValue parKeyValue, string[] parKey)
		//--------
		{
			ndXmlKeyValue.Update(parKeyValue, parKey);
		}
		//--------

		//--------
		public void SetDefault (string parKey, object parValue)
		//--------
		{
			// parValue is turned into text first, so a null value throws before reaching the
			// store.
			ndXmlKeyValue.SetDefault(parKey, parValue.ToString());
		}
		//--------

		//--------
		public void SetValue (int parIndex, double parValue)
		//--------
		{
			// Doubles and floats go through FormatUS before storing, while the int and object
			// overloads pass the value on unconverted.
			ndXmlKeyValue.SetValue(parIndex, parValue.FormatUS());
		}
		//--------

		//--------
		public void SetValue (string parKey, double parValue)
		//--------
		{
			ndXmlKeyValue.SetValue(parKey, parValue.FormatUS());
		}
		//--------

		//--------
		public void SetValue (int parIndex, int parValue)
		//--------
		{
			ndXmlKeyValue.SetValue(parIndex, parValue);
		}
		//--------

		//--------
		public void SetValue (string parKey, int parValue)
		//--------
		{
			ndXmlKeyValue.SetValue(parKey, parValue);
		}
		//--------

		//--------
		public void SetValue (int parIndex, float parValue)
		//--------
		{
			ndXmlKeyValue.SetValue(parIndex, parValue.FormatUS());
		}
		//--------

		//--------
		public void SetValue (string parKey, float parValue)
		//--------
		{
			ndXmlKeyValue.SetValue(parKey, parValue.FormatUS());
		}
		//--------

		//--------
		public void SetValue (int parIndex, object parValue)
		//--------
		{
			ndXmlKeyValue.SetValue(parIndex, parValue);
		}
		//--------

		//--------
		public void SetValue (string parKey, object parValue)
		//--------
		{
			ndXmlKeyValue.SetValue(parKey, parValue);
		}
		//--------

		//--------
		public bool KeyValueList (string parList)
		//--------
		{
			bool blnReturn = false;

			try
			{
				// An empty or blank list has nothing to apply and counts as success.
				if (string.IsNullOrWhiteSpace(parList))
					return true;

				foreach (var strKeyValue in GearAux.SyntaxSplit(parList, true))
				{
					// Each item is split on ':' and only the first two parts are used: x:10 sets x
					// to 10, and t:12:30 sets t to 12. An item without a colon throws, so the
					// method returns false with the earlier items already applied.
					var strKeyValueArray  = strKeyValue.Split(':');
					SetValue(strKeyValueArray[0], strKeyValueArray[1]);
				}
				blnReturn = true;
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "KeyValueList");
			}

			return (blnReturn);
		}

		//--------
		private void Init(RawXml parRoot, XmlNode parXmlNode)
		//--------
		{
			fwXmlNode = parXmlNode;
			// The key/value view is rebuilt on every bind so that it works on the current node.
			ndXmlKeyValue = new XmlKeyValue(fwXmlNode);

			ndRoot = parRoot;
		}
		//--------

		//--------
		public T Duplicate<T>()
		//--------
		{
			// Serialises this node's outer XML and parses it again, giving a copy detached from
			// this document.
			return GearXml.ParseContent<T>(atNodeContent);
		}
		//--------

		//--------
		public RawXml(RawXml parRoot, string parNodeName)
		//--------
		{
			// Creates a detached element in parRoot's document; it still has to be added with
			// NodeAdd.
			Init(parRoot, parRoot.NodeCreate(parNodeName).fwXmlNode);
		}
		//--------

		//--------
		public RawXml(string parText, sollalix_NodeType parNodeType)
		//--------
		{
			try
			{
				if (parNodeType == sollalix_NodeType.XmlNodeName)
				{
					// A bare name such as Err becomes the empty element <Err/> and is then parsed
					// as content.
					parText = "<" + parText + "/>";
					parNodeType = sollalix_NodeType.XmlContent;
				}

				XmlNode fwXmlNode;
				switch (parNodeType)
				{
					case sollalix_NodeType.XmlContent:
						{
							fwXmlNode = GearXml.XmlNodeContent(parText);
							break;
						}

					case sollalix_NodeType.XmlFileCreate:
						{
							fwXmlNode = GearXml.CreateXmlFile(parText);
							break;
						}

					default:
						{
							// Any other type opens parText as an existing file.
							fwXmlNode = GearXml.XmlOpenFile(parText);
							break;
						}

				}

				// If loading failed, Init is skipped and fwXmlNode stays null, which atInitError
				// reports; ndXmlKeyValue is then null as well.
				if (fwXmlNode != null)
				{
					Init(null, fwXmlNode);
				}
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "::Constructor");
			}
		}
		//--------

		//--------
		public RawXml(RawXml parRawXml)
		//--------
		{
			// Shares the same XmlNode and root rather than copying, so changes made through either
			// wrapper are visible in both.
			Init(parRawXml.ndRoot,
			     parRawXml.fwXmlNode);
		}
		//--------

		//--------
		internal RawXml(XmlNode parXmlNode)
		//--------
		{
			Init(null, parXmlNode);
		}
		//--------

		//--------
		internal RawXml(RawXml parRoot, XmlNode parXmlNode) 
		//--------
		{
			Init(parRoot, parXmlNode);
		}
		//--------


		//--------
		public virtual void Close()
		//--------
		{
			// After Close, atInitError is true and members that touch the node throw
			// NullReferenceException.
			fwXmlNode = null;
		}
		//--------

		//--------
		internal static bool SetscKeyValue(RawXml parRawXml, IKeyValue parKeyValue)
		//--------
		{
			bool blnReturn = false;

			try
			{
				// A null source leaves the node unchanged and counts as success.
				if (parKeyValue == null)
					return true;

				// Existing children are removed first, so the node ends up with exactly one
				// NodeKeyValue child per key: {A: 1, B: 2} gives two children with content 1 and 2
				// and key fields A and B.
				parRawXml.DeleteAll();

				foreach (string key in parKeyValue.ArrayKey())
				{
					parRawXml
						.NodeAdd("NodeKeyValue", parKeyValue.ValueStr(key))
						.SetValue(c_rowidkeyvalue, key);
				}

				blnReturn = true;
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "SetscKeyValue");
			}

			return blnReturn;
		}

		//--------
		internal static RawKeyValue GetscKeyValue(RawXml parRawXml, string parNodeName)
		//--------
		{
			try
			{
				var scValue = new RawKeyValue();

				// A null source yields an empty collection, whereas an error yields null.
				if (parRawXml == null)
					return scValue;

				// SectorOf keys each row by its key field and falls back to a sequential key when
				// that field is empty.
				foreach (RawXml ndXml in parRawXml
					 .SectorOf<RawXml>(parNodeName, c_rowidkeyvalue, "")
					 .ArrayOf<RawXml>())
				{
					// Inner text is read back, matching how SetscKeyValue writes each value.
					scValue.Add(ndXml.ndXmlKeyValue.ValueStr(c_rowidkeyvalue) ,
					            ndXml.atContent);
				}
				return (scValue);
			}
			catch (Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "GetscKeyValue");
				return null;
			}
		}
	}
}
