/*
 * Presents one database row of stored file content as file-like metadata. The id, name, timestamp
 * and binary content come from fixed column names, while the folder, attributes and access date
 * are fixed or computed. NodeFile.InitBlob copies these properties into a file node.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using System;
using System.Data;
using System.IO;

namespace SOLLALIX.Model_Xml {
	public class NodeBlob : RawRow {
		#region declaration
		private const string Name = "NodeBlob";
		#endregion

		#region constantes publicas
		/// <summary>
		/// These are column names in the underlying DataRow. Of them, only c_id, c_name, c_content
		/// and c_update are read below.
		/// </summary>
		public const string c_id = "pkBlob";
		public const string c_storage = "fkStorage";
		public const string c_name = "dsBlob";
		public const string c_content = "Content";
		public const string c_mime = "atMime";
		public const string c_encoding = "atEncoding";
		public const string c_state = "atState";
		public const string c_update = "atUpd";
		#endregion

		#region propriedades
		public FileAttributes atFileAttrib { get { return FileAttributes.Archive; } } // sollalix_FileFolder value
		public string atId { get { return ValueStr(c_id); } }
		public string atExtension { get { return GearPath.FileExtension(atFileName); } }
		public string atFileName { get { return ValueStr(c_name); } }
		public string atFolderName { get { return "public"; } }
		/// <summary>
		/// Builds a relative path from the fixed folder, so a row named "cert.pdf" gives
		/// "public/cert.pdf".
		/// </summary>
		public string atFullName { get { return string.Format("{0}/{1}", atFolderName, atFileName); } }
		/// <summary>
		/// The access date comes fresh from GearBase.GetDate on each read. Creation and update both
		/// read the same atUpd column.
		/// </summary>
		public DateTime atDataAccess { get { return GearBase.GetDate(); } }
		public DateTime atDataCreate { get { return ValueDateTime(c_update); } }
		public DateTime atDataUpdate { get { return ValueDateTime(c_update); } }
		public byte[] atBinary { get { return Value(c_content) as byte[]; } }
		/// <summary>
		/// Counts the bytes of the Content column, so that column must hold a byte array.
		/// </summary>
		public int atLength { get { return atBinary.Length; } } //file lenght
		#endregion

		#region construtor
		public NodeBlob(DataRow parRow) : base(parRow) { }

		public NodeBlob(RawRow parRow) : base(parRow) { }
		#endregion
	}
}
