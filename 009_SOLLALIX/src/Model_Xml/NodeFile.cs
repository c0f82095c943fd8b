/*
 * Holds file or folder metadata as named XML children. The data comes from one of three sources:
 * the file system through the path constructor, a database blob row through InitBlob, or a bare
 * name and two dates through InitDataAxis. Each initializer writes through the same typed
 * properties, and CalcSize turns the byte count into a readable size. The internal constructor,
 * which the path constructor chains to, creates the node under the name NodeFile, matching c_node,
 * which SectorFile uses when it creates nodes.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

using System;
using System.IO;

namespace SOLLALIX.Model_Xml {
	public class NodeFile : RawXml {
		#region declaration
		private const string Name = "NodeFile";
		#endregion

		#region constantes publicas
		private const string c_attributes = "Attributes";
		private const string c_extension = "Extension";
		private const string c_foldername = "FolderName";
		private const string c_fullname = "FullName";
		private const string c_name = "Name";
		private const string c_typeicon = "TypeIcon";
		private const string c_dateaccess = "DateAccess";
		private const string c_datecreation = "DateCreation";
		private const string c_dateupdate = "DateUpdate";
		private const string c_filesize = "FileSize";
		private const string c_displaysize = "DisplaySize";
		private const string c_version = "Version";

		internal const string c_node = "NodeFile";
		#endregion

		#region propriedade publica
		public FileAttributes atAttributes {
			get { return ValueEnum<FileAttributes>(c_attributes); }
			set { SetValue(c_attributes, value); }
		}

		public string atExtension {
			get { return ValueStr(c_extension); }
			set { SetValue(c_extension, value); }
		}

		public string atFolderName {
			get { return ValueStr(c_foldername); }
			set { SetValue(c_foldername, value); }
		}

		public string atFullName {
			get { return ValueStr(c_fullname); }
			set { SetValue(c_fullname, value); }
		}

		public string atName {
			get { return ValueStr(c_name); }
			set { SetValue(c_name, value); }
		}

		public string atTypeIcon {
			get { return ValueStr(c_typeicon); }
			set { SetValue(c_typeicon, value); }
		}

		public DateTime atDateAccess {
			get { return ValueDateTime(c_dateaccess); }
			set { SetValue(c_dateaccess, value); }
		}

		public DateTime atDateCreation {
			get { return ValueDateTime(c_datecreation); }
			set { SetValue(c_datecreation, value); }
		}

		public DateTime atDateUpdate {
			get { return ValueDateTime(c_dateupdate); }
			set { SetValue(c_dateupdate, value); }
		}

		public string atDisplaySize {
			get { return ValueStr(c_displaysize); }
			set { SetValue(c_displaysize, value); }
		}

		public long atFileSize {
			get { return ValueLng(c_filesize); }
			set { SetValue(c_filesize, value); }
		}

		public string atVersion {
			get { return ValueStr(c_version); }
			set { SetValue(c_version, value); }
		}
		#endregion

		#region funcao private
		/// <summary>
		/// Picks the first unit whose bound 1024^Act is larger than the size and divides by the
		/// previous power. The result uses the "N" format and the unit follows with no space. For
		/// 1536 bytes, Act 1 fails (1536 is not below 1024) and Act 2 passes, so 1536/1024 gives
		/// "1.50KB" in an English culture. Sizes of 1024^5 bytes or more match no unit and return
		/// an empty string, as does any exception.
		/// </summary>
		private string CalcSize(long parSize) {
			string txSize = "";
			string[] SizeTypes = { "Bytes", "KB", "MB", "GB", "TB" };

			try {
				// Get the logical operation. in this case its a logical size of the file and this string array contains the size types.
				for (int Act = 1; Act < (SizeTypes.Length + 1); Act++) {
					if (parSize < Math.Pow(1024, Act)) {
						txSize = (parSize / Math.Pow(1024, Act - 1)).ToString("N") + SizeTypes[Act - 1];
						break;
					}
				}
			} catch (Exception ex) {
				txSize = "";
				GearModelCore.ShowException(ex, Name, "CalcSize");
			}

			return txSize;
		}

		/// <summary>
		/// Copies a blob row into this node: the folder is "public", the attributes Archive and the
		/// type icon empty. If any step throws, it reports through ShowException and returns false,
		/// leaving the node partly filled.
		/// </summary>
		internal bool InitBlob(NodeBlob parRow) {
			bool Status = false;

			try {
				atAttributes = parRow.atFileAttrib;
				atExtension = parRow.atExtension;
				atFolderName = parRow.atFolderName;
				atFullName = parRow.atFullName;
				atName = parRow.atFileName;
				atTypeIcon = "";
				atDateAccess = parRow.atDataAccess;
				atDateCreation = parRow.atDataCreate;
				atDateUpdate = parRow.atDataUpdate;
				atFileSize = parRow.atLength;
				atDisplaySize = CalcSize(atFileSize);

				Status = true;
			} catch (Exception ex) {
				GearModelCore.ShowException(ex, Name, "InitBlob");
			}

			return Status;
		}

		/// <summary>
		/// Sets only the name and the two dates; size, folder and attributes stay unwritten.
		/// SectorFile.Add(string, DateTime, DateTime) relies on this.
		/// </summary>
		internal bool InitDataAxis(string parFileName, DateTime parCreation, DateTime parUpdate) {
			bool Status = false;

			try {
				atName = parFileName;
				atDateCreation = parCreation;
				atDateUpdate = parUpdate;

				Status = true;
			} catch (Exception ex) {
				GearModelCore.ShowException(ex, Name, "InitDataAxis");
			}

			return Status;
		}

		/// <summary>
		/// Reads every value from FileInfo. Here atFolderName gets the full parent directory path,
		/// unlike InitFolder, where it is the folder's own name.
		/// </summary>
		private void InitFile(string parFileName) {
			var OpenFile = new FileInfo(parFileName);

			atAttributes = OpenFile.Attributes;
			atExtension = OpenFile.Extension;
			atFolderName = OpenFile.DirectoryName;
			atFullName = OpenFile.FullName;
			atName = OpenFile.Name;
			atTypeIcon = "";
			atDateAccess = OpenFile.LastAccessTime;
			atDateCreation = OpenFile.CreationTime;
			atDateUpdate = OpenFile.LastWriteTime;
			atFileSize = OpenFile.Length;
			atDisplaySize = CalcSize(OpenFile.Length);
		}

		/// <summary>
		/// For a folder, name and folder name are both the folder's own name and the icon is
		/// "FolderClosed.png". The display size is empty and atFileSize is not written.
		/// </summary>
		private void InitFolder(string parFolder) {
			var Folder = new DirectoryInfo(parFolder);

			atAttributes = Folder.Attributes;
			atExtension = Folder.Extension;
			atFolderName = atName = Folder.Name;
			atFullName = Folder.FullName;
			atTypeIcon = "FolderClosed.png";
			atDateAccess = Folder.LastAccessTime;
			atDateCreation = Folder.CreationTime;
			atDateUpdate = Folder.LastWriteTime;
			atDisplaySize = "";

		}
		#endregion

		#region constructor/destructor
		/// <summary>
		/// Picks folder or file handling from the Directory attribute bit. File.GetAttributes
		/// throws for a path that does not exist, so the path must exist. Chaining to the internal
		/// constructor first creates the node before any property is set.
		/// </summary>
		public NodeFile(string parFileOrPath) : this() {
			if ((File.GetAttributes(parFileOrPath) & FileAttributes.Directory) == FileAttributes.Directory) {
				InitFolder(parFileOrPath);
			} else {
				InitFile(parFileOrPath);
			}
		}

		public NodeFile(RawXml parRawXml) : base(parRawXml) { }

		internal NodeFile() : base(Name, sollalix_NodeType.XmlNodeName) { }
		#endregion
	}
}
