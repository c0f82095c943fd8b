using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Exception;
using System.IO;



namespace SOLLALIX.Model_Core
{
#region RawZipFile

  /// <summary>
  /// Zip File Wrapper
  /// </summary>
  public class RawZipFile : RawKeyValue, IEdgeFolder
  {
    #region Object

    /// <summary>
    /// ZipFile Class Name
    /// </summary>
    private const string Name = "RawZipFile";

    /// <summary>
    /// Indexer for Zip Content 
    /// </summary>
    /// <param name="index">
    /// Index in Content index.
    /// </param>
    /// <returns></returns>
    public Stream this[int index]
    {
      get
      {
        // Entry streams are read from the opened archive, not from the add lists held in ndContent
        // and ndFileName.
        return GearZip.EntryStream(this, index);
      }
    }

    /// <summary>
    /// Indexer for Zip Content 
    /// </summary>
    /// <param name="key">
    /// Key in Content index.
    /// </param>
    /// <returns></returns>
    public Stream this[string key]
    {
      get
      {
        return GearZip.EntryStream(this, key);
      }
    }

    /// <summary>
    /// Get the IKeyValue instance File Names/Virtual Path
    /// </summary>
    private RawKeyValue ndFileName { get; set; }

    /// <summary>
    /// Get the IKeyValue instance Stream Bytes conteiner.
    /// </summary>
    private RawKeyValue ndContent { get; set; }

    #endregion
    #region IEdgeFolder

            /// <summary>
            /// Access to FullPath
            /// </summary>
            public string atName
            {
                get { return ValueStr("name"); }
                set { base["name"] = value; }
            }
    /// <summary>
    /// Access Zip File Content Entry in Sequence
    /// </summary>
    /// <param name="parKeyMask">
    /// Mask the Key. Eg "000000" for 1.000.000 entries.
    /// </param>
    /// <returns></returns>
    public string SequentialContent(string parKeyMask)
    {
      // Only valid on instances built with the parameterless constructor; the stream and file
      // constructors leave ndContent null.
      return ndContent.SequentialKey(parKeyMask);
    }

    /// <summary>
    /// Access Zip File Content Entry in Sequence.
    /// </summary>
    /// <param name="parKeyMask">
    /// Mask the Key. Eg "000000" for 1.000.000 entries.
    /// </param>
    /// <returns></returns>
    public string SequentialFile(string parKeyMask)
    {
      return ndFileName.SequentialKey(parKeyMask);
    }

    /// <summary>
    /// Add Files to Zip File Add List
    /// </summary>
    /// <param name="parPath">
    /// Path to scan.
    /// </param>
    /// <param name="parFilter">
    /// Filter Used. Example: "*.*"
    /// </param>
    /// <param name="parVirtualRoot">
    /// Virtual path out of zip Eg.: (EmptyString)
    /// </param>
    public void Add(string parPath, string parFilter, string parVirtualRoot)
    {
      // Throws if parVirtualRoot is null, because its Length is read below.
      string[] stra_List = GearPath.ArrayFile(parPath, parFilter);

      // A non-empty virtual root gets a trailing slash, so "docs" plus "a.txt" becomes the entry
      // "docs/a.txt"; an empty root leaves the bare file name.
      if (parVirtualRoot.Length > 0)
      {
        parVirtualRoot += "/";
      }

      foreach (string str_FileName in stra_List)
      {
        // The key is the entry name inside the archive and the value is the full path on disk. Two
        // files with the same name under one root give the same key.
        this.ndFileName.Add(parVirtualRoot + GearPath.FileName(str_FileName), str_FileName);
      }
    }

    /// <summary>
    /// Add a content file to Zip File
    /// </summary>
    /// <param name="parKey">
    /// Key of Zip Entry
    /// </param>
    /// <param name="parContent">
    /// Content to add
    /// </param>
    public void Add(string parKey, string parContent)
    {
      // Text content is stored as UTF-8 bytes, so it goes through the same path as byte content
      // when the zip is built.
      this.ndContent.Add(parKey, GearAux.UTF8Bytes(parContent));
    }

    /// <summary>
    /// Add a content file to Zip File
    /// </summary>
    /// <param name="parKey">
    /// Key of Zip Entry
    /// </param>
    /// <param name="parContent">
    /// Content to add
    /// </param>
    public void Add(string parKey, byte[] parContent)
    {
      this.ndContent.Add(parKey, parContent);
    }

    /// <summary>
    /// Add a real file to Zip File Add List
    /// </summary>
    /// <param name="parKey">
    /// Key of Zip Entry
    /// </param>
    /// <param name="parFileName">
    /// Name of the file to add in Zip.
    /// </param>
    public void AddFile(string parKey, string parFileName)
    {
      this.ndFileName.Add(parKey, parFileName);
    }

    /// <summary>
    /// Create Zip File Memory Array for Add List
    /// </summary>
    /// <returns>
    /// Collection of Zip file Entries
    /// </returns>
    public byte[] CreateZip()
    {
      // Builds the archive from both add lists; files and in-memory content end up in the same
      // zip.
      return GearZip.CreateZip(ndFileName, ndContent);
    }

    /// <summary>
    /// Create Zip File Memory Array for Add List
    /// </summary>
    /// <param name="parZipName">
    /// Name of the Zip File to save Content
    /// </param>
    /// <returns>
    /// Stream of Zip file Entries
    /// </returns>
    public bool CreateZip(string parZipName)
    {
      return GearZip.CreateZip(parZipName, ndFileName, ndContent);
    }

    /// <summary>
    /// Acess Zip File FullPath extracted from FullName 
    /// </summary>
    public string atPath { get { return GearPath.FolderName(atName); } }
    #endregion
    #region IKeyValue Overrides

    /// <summary>
    /// Access Zip File Content by key as Byte.
    /// </summary>
    /// <param name="parKey">
    /// Content Key
    /// </param>
    /// <returns>
    /// Byte Content
    /// </returns>
    public byte[] ValueBinary(string parKey)
    {
      // Reads the whole entry into memory; large entries cost their full size.
      return this.ValueStream(parKey).ToArray();
    }

    /// <summary>
    /// Access Zip File Content by key as Stream.
    /// </summary>
    /// <param name="parKey">
    /// Content Key
    /// </param>
    /// <returns>
    /// Memory Stram with Content
    /// </returns>
    public MemoryStream ValueStream(string parKey)
    {
      return GearBase.ParseMemStream(this[parKey]);
    }

    /// <summary>
    /// Access Zip File Content by key as RawXml Type.
    /// </summary>
    /// <param name="parKey">
    /// Content Key
    /// </param>
    /// <returns>
    /// RawXml File Class with Content.
    /// </returns>
    public RawXml ValueXml(string parKey)
    {
      Stream o_Stream = null;
      RawXml o_Xml    = null;
      try
      {
        // The stream is disposed in finally whatever happens, so the parsed RawXml must not keep
        // reading from it.
        o_Stream = this[parKey];
        if (o_Stream != null)
        {
          o_Xml = new RawXml(GearXml.XmlNodeStream(o_Stream));
        }
        else
        {
          // A missing entry is thrown and caught right below, so the caller only sees a null
          // return plus the reported exception.
          throw new NodeException(EnumStringTable.throw_object_found, new object[] { "Zipntry", parKey });
        }

      }
      catch (Exception e_rr)
      {
        o_Xml = null;
        GearModelCore.ShowException(e_rr, Name, "ValueXml", parKey);
      }
      finally
      {
        if (o_Stream != null)
        {
          o_Stream.Dispose();
          o_Stream = null;
        }
      }

      return o_Xml;
    }
    #endregion

    /// <summary>
    /// Constructor. Initial Zip File from Stream Containing
    /// </summary>
    /// <param name="parZipStream">
    /// Stream Containing ZipFile data
    /// </param>
    public RawZipFile(Stream parZipStream) : base(GearZip.GetEntries(parZipStream))
    {
    }

    /// <summary>
    /// Constructor. Initial Zip File from ZipFileName
    /// </summary>
    public RawZipFile(string parZipFile) : base(GearZip.GetEntries(parZipFile))
    {
     // Only the file constructor sets atName, so atPath has no value for instances built from a
     // stream.
     atName = parZipFile;
    }

    /// <summary>
    /// Constructor. Create and Empty Instance.
    /// </summary>
    public RawZipFile()
    {
      // Only this constructor creates the add lists; the Add and CreateZip methods depend on them.
      ndContent  = new RawKeyValue();
      ndFileName = new RawKeyValue();
    }

    /// <summary>
    /// Dispose all internal resources.
    /// </summary>
    public override void Close()
    {
      ndContent?.Close();
      ndContent = null;

      ndFileName?.Close();
      ndFileName = null;

      // Archive resources and base values are released only when entries were loaded; an empty
      // builder only clears its two lists.
      if (atCount > 0)
      {
        GearZip.Dispose(this);
        base.Close();
      }
    }
  }
#endregion
}
