namespace SOLLALIX.Model_Xml {
	using System;
	using SOLLALIX.Model_AppXml;
	using SOLLALIX.Model_Const;
	using SOLLALIX.Model_Core;

	/// <summary>
	/// Download record stored as XML attributes; Id and DateTime are set on construction, the rest
	/// by the caller.
	/// </summary>
	public class NodeDownload : RawXml {
		// S t r i n g   C o n s t a n t
		private const string Name = nameof(NodeDownload);

		// K e y   F i e l d s   C o n s t a n t
		private const string c_id = "Id";
		private const string c_datetime = "DateTime";
		private const string c_url = "Url";
		private const string c_filesize = "FileSize";
		private const string c_filename = "FileName";
		private const string c_status = "Status";

		// Node Name and Type
		private const string c_node = nameof(NodeDownload);

		// A t t r i b u t e s
		#region " --> Attributes "
		public string atId { get { return ValueStr(c_id); } set { SetValue(c_id, value); } }
		public string atDateTime { get { return ValueStr(c_datetime); } set { SetValue(c_datetime, value); } }
		public string atUrl { get { return ValueStr(c_url); } set { SetValue(c_url, value); } }
		/// <summary>
		/// FileSize is kept as a long, so sizes past the int range survive the round trip.
		/// </summary>
		public long atFileSize { get { return ValueLng(c_filesize); } set { SetValue(c_filesize, value); } }
		public string atFileName { get { return ValueStr(c_filename); } set { SetValue(c_filename, value); } }
		public string atStatus { get { return ValueStr(c_status); } set { SetValue(c_status, value); } }
		/// <summary>
		/// Returns false whichever branch runs, since retValue is never set; any exception is
		/// reported rather than thrown.
		/// </summary>
		public bool TestProgress() {
			bool retValue = false;
			try {
				if (GearPath.FileExists(atFileName)) {
					NodeFile nodeFile = new NodeFile(atFileName);
				} // else not downloaded...
			} catch (Exception aoException) { GearModelCore.ShowException(aoException, Name, "TestProgress"); }
			return retValue;
		} // TestProgress...

		#endregion

		// C o n s t r u c t o r
		public NodeDownload(string parId) : base(c_node, sollalix_NodeType.XmlNodeName) {
			atId = parId;
			// The time stamp records when this record was created, not when the download finished.
			atDateTime = GearBase.GetDateStr();
		} // NodeDownload...
	}
}
