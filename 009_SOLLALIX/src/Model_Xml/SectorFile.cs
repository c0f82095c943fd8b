/*
 * Collects NodeFile entries for one folder listing, together with the path and filter that
 * produced them. Filter builds a fresh sector from the file system. The two Add overloads append
 * single entries, built either from a name and dates or from a database blob. ArrayNode returns
 * the entries as typed NodeFile objects.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;

using SOLLALIX.Model_Core;

using System;

namespace SOLLALIX.Model_Xml {
	public class SectorFile : RawXml {
		#region declaration
		private const string Name = "SectorFile";
		#endregion

		#region constantes publicas
		private const string c_filter = "Filter";
		private const string c_currentpath = "CurrentPath";
		internal const string c_sector = "SectorFile";
		#endregion

		#region propriedades publicas
		public string atCurrentPath {
			get { return ValueStr(c_currentpath); }
			set { SetValue(c_currentpath, value); }
		}

		public string atFilter {
			get { return ValueStr(c_filter); }
			set { SetValue(c_filter, value); }
		}
		#endregion

		#region funcoes publicas
		/// <summary>
		/// Returns the added node, or null when InitDataAxis fails or an exception is reported. The
		/// node is attached only after it has been filled.
		/// </summary>
		public NodeFile Add(string parFileName, DateTime parCreation, DateTime parUpdate) {
			//by memory, path rule is sectorfile.filter
			NodeFile Node;
			try {
				Node = NodeCreate<NodeFile>(NodeFile.c_node);
				if (Node.InitDataAxis(parFileName, parCreation, parUpdate)) {
					NodeAdd(Node);
				} else { Node = null; }

			} catch (Exception ex) {
				Node = null;
				GearModelCore.ShowException(ex, Name, "Add");
			}

			return Node;
		}


		/// <summary>
		/// Builds the node through the internal NodeFile constructor and attaches it only after
		/// InitBlob succeeds; returns null on failure.
		/// </summary>
		public NodeFile Add(NodeBlob parBlob) {
			NodeFile Node;
			try {
				Node = new NodeFile();
				if (Node.InitBlob(parBlob)) {
					NodeAdd(Node);
				} else { Node = null; }

			} catch (Exception ex) {
				Node = null;
				GearModelCore.ShowException(ex, Name, "Add");
			}

			return Node;
		}

		public NodeFile[] ArrayNode() { return ArrayOf<NodeFile>(); }

		/// <summary>
		/// exemplo de extension: /public/Pdf/*.pdf ou completo com *.*
		/// </summary>
		/// <param name="parPath"></param>
		/// <param name="parExtension"></param>
		/// <returns></returns>
		public static SectorFile Filter(string parPath, string parExtension) {
			//cria instancia antes pois na apenas vai passar adiante esta informacao junto  de NodeFile;
			SectorFile sc;
			try {
				// An empty extension becomes "*.*". GearAux.SyntaxSplit splits the extension into
				// patterns, GearPath.ArrayNode lists each one limited to Archive entries, and
				// every match is appended. Any exception returns null and is reported with
				// "Filter" as the method name.
				if (GearAux.Length(parExtension) == 0) parExtension = "*.*";

				sc = new SectorFile() { atCurrentPath = parPath, atFilter = parExtension };

				foreach (string f in GearAux.SyntaxSplit(parExtension, true)) {
					foreach (NodeFile file in GearPath.ArrayNode(parPath, f, sollalix_FileFolder.Archive)) {
						sc.NodeAdd(file);
					}
				}
			} catch (Exception ex) {
				sc = null;
				GearModelCore.ShowException(ex, Name, c_filter, parPath);
			}

			return sc;
		}
		#endregion

		#region constructor/destructor
		public SectorFile(RawXml parRawXml) : base(parRawXml) { }

		public SectorFile() : base(Name, sollalix_NodeType.XmlNodeName) { }
		#endregion
	}
}
