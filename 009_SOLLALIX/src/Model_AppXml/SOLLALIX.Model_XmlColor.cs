/*
 * NodeColor stores a colour as two values on its node, Id and code. SectorColor is an element
 * whose NodeColor children form a colour list. Colours come in either through
 * GearReflection.LoadColors for a given type or from a RawKeyValue. Colours taken from a
 * RawKeyValue go through Add, which creates a detached NodeColor, fills it and appends it without
 * checking for duplicates.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;
using CollInnerHTML = System.Collections.Generic.KeyValuePair<string ,string>;

namespace SOLLALIX.Model_AppXml
{
	//--------
	public class NodeColor : RawXml
	//--------
	{
		//--------
		private const string Name  = "NodeColor";
		//--------
		//--------
		private const string c_id   = "Id";
		private const string c_code = "code";
		//--------

		//--------
		public string atId
		//--------
		{
			get { return ValueStr(c_id); }
			set { SetValue(c_id, value); }
		}
		//--------

		//--------
		public string atCode
		//--------
		{
			get { return ValueStr(c_code); }
			set { SetValue(c_code, value); }
		}
		//--------

		//--------
		public NodeColor(RawXml parXml) : base (parXml)
		//--------
		{
		}
		//--------
	}

	//--------
	public class SectorColor : RawXml
	//--------
	{
		//--------
		private const string Name  = "SectorColor";
		//--------
		//--------
		public new NodeColor[] ArrayNode()
		//--------
		{
			return ArrayOf<NodeColor>();
		}
		//--------

		//--------
		public bool LoadSystemColors(Type parColorType)
		//--------
		{
			return GearReflection.LoadColors(this, parColorType);
		}
		//--------

		//--------
		public bool LoadCustomColor (RawKeyValue parKeyValue)
		//--------
		{
			bool blnReturn = false;
			try
			{
				foreach (var key in parKeyValue.ArrayKey())
				{
					// The value becomes the Id and the key becomes the code: key K with value V
					// adds Id V and code K. Add's false result is not checked, so only a failure
					// while reading the keys makes this method return false.
					Add(parKeyValue.ValueStr(key), key);
				}

				blnReturn = true;
			}
			catch(Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "LoadCustomColor");
			}

			return (blnReturn);
		}
		
		//--------
		internal bool Add (string parName, string parCode)
		//--------
		{
			bool blnReturn = false;
			try
			{
				// A failure here is reported, and false is returned with nothing appended.
				var ndXml   = this.NodeCreate<NodeColor>("NodeColor");
				ndXml.atId   = parName;
				ndXml.atCode = parCode;
				this.NodeAdd(ndXml);
				blnReturn = true;
			}
			catch(Exception ex)
			{
				GearModelCore.ShowException(ex, Name, "Add");
			}

			return (blnReturn);
		}

		//--------
		public SectorColor () : base ("SectorColor", sollalix_NodeType.XmlNodeName)
		//--------
		{
		}
		//--------

		//--------
		public SectorColor (RawXml parXml) : base(parXml)
		//--------
		{
		}
		//--------
	}
}
