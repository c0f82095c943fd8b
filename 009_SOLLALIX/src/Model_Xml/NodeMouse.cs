namespace SOLLALIX.Model_Xml {
	using System;
	using SOLLALIX.Model_AppXml;
	using SOLLALIX.Model_Const;

	/// <summary>
	/// Mouse event record; its node name is "NodeDevice", not the class name.
	/// </summary>
	public class NodeMouse : RawXml {
		// S t r i n g   C o n s t a n t
		private const string Name = nameof(NodeMouse);

		// K e y   F i e l d s   C o n s t a n t
		private const string c_device		= "Device";
		private const string c_clickcount	= "ClickCount";
		private const string c_clicktype	= "ClickType";

		// Node Name and Type
		private const string c_node = "NodeDevice";

		// A t t r i b u t e s
		#region " --> Attributes "
		public int atClickCount { get { return ValueInt(c_clickcount); } set { SetValue(c_clickcount, SetClick(value)); } }
		public sollalix_MouseAction atMouseAction { get { return ValueEnum<sollalix_MouseAction>(c_clicktype); } set { SetValue(c_clicktype, value); } }
		public string atDevice { get { return ValueStr(c_device); } private set { SetValue(c_device, value); } }

		/// <summary>
		/// 1 maps to LeftClick, 2 to LeftDblClick, and any other count, zero or negative included,
		/// to None; the count is stored unchanged.
		/// </summary>
		private int SetClick(int parCount) {
			switch (parCount) {
				case 1: atMouseAction = sollalix_MouseAction.LeftClick; break;
				case 2: atMouseAction = sollalix_MouseAction.LeftDblClick; break;
				default: atMouseAction = sollalix_MouseAction.None; break;
			} // switch...
			return parCount;
		} // SetClick...
		#endregion

		// C o n s t r u c t o r
		public NodeMouse() : base(c_node, sollalix_NodeType.XmlNodeName) {
			atDevice = "Mouse";
		} // NodeMouse...
	}
}
