// Stand-in for the program's remote data server (not the real server): a small HTTP server on
// this machine that answers for real what the program sends it.
// - The HTTP SQL edge (EdgeSqlHttp): form posts to <base>app/<lang>/<action>, run on a MySQL/MariaDB
//   database; each answer is an XML data set (with its schema), or a table named "Err" (Message,
//   Class, Function) when the work fails.
// - The remote file list and file read (EdgeHttp.FolderListAsync, FileStreamAsync): form posts to
//   <base>rest/<lang>/filelist (FileExtensionList) and <base>rest/<lang>/filestream (FileName),
//   answered with the folder's files as a SectorFile (text/xml) and with a file's bytes.
// - A plain GET: the file at that path under the folder (downloads, help, update); the dialogs'
//   downloads of a listed file, <base>rest/<lang>/filestream/<name>, answer the listed file <name>.
// Start: dotnet run --project stubs/DataServer -- <url> <folder> <mysql connection>
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using MySql.Data.MySqlClient;

namespace DataServer
{
    public sealed class DataServer : IDisposable
    {
        private readonly HttpListener fwListener = new HttpListener();
        private readonly string atConnString;
        private readonly string atFolder;

        /// <summary>
        /// Starts the server from the command line: url, folder, MySQL/MariaDB connection.
        /// </summary>
        public static void Main(string[] parArgs)
        {
            using DataServer srv = new DataServer(parArgs[0], parArgs[1], parArgs[2]);
            Console.WriteLine($"Data server on {parArgs[0]}, folder {srv.atFolder}");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on parUrl (for example http://127.0.0.1:5000/), serves the files of parFolder and
        /// runs the SQL requests on parConnString.
        /// </summary>
        public DataServer(string parUrl, string parFolder, string parConnString)
        {
            atConnString = parConnString;
            atFolder = Path.GetFullPath(parFolder);
            fwListener.Prefixes.Add(parUrl);
            fwListener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (fwListener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await fwListener.GetContextAsync(); } catch { return; }
                if (ctx.Request.HttpMethod == "GET" || ctx.Request.Url.Segments.ElementAtOrDefault(1) == "rest/")
                {
                    try { Files(ctx); } catch { ctx.Response.StatusCode = 500; }
                    ctx.Response.Close();
                    continue;
                }
                DataSet ds;
                string sAction = ctx.Request.Url.Segments.Last();
                try
                {
                    NameValueCollection scForm = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    ds = Answer(sAction, scForm);
                }
                catch (Exception err)
                {
                    ds = new DataSet();
                    DataTable dt = ds.Tables.Add("Err");
                    dt.Columns.Add("Message"); dt.Columns.Add("Class"); dt.Columns.Add("Function");
                    dt.Rows.Add(err.Message, "DataServer", sAction);
                }
                ctx.Response.ContentType = "text/xml";
                ds.WriteXml(ctx.Response.OutputStream, XmlWriteMode.WriteSchema);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// A GET answers the file at its path (filestream/ left out); rest/<lang>/filelist the folder's files with the
        /// extensions asked (all when none); rest/<lang>/filestream the named file. A missing file is 404.
        /// </summary>
        private void Files(HttpListenerContext parCtx)
        {
            // The dialogs download a listed file or an origin's file from <folder>/filestream/<name>
            // (FlatDialog.GridFileStream): that is <folder>/<name>, and rest/<lang>/ is the listed folder.
            string sFile = Path.Combine(atFolder, Regex.Replace(Uri.UnescapeDataString(parCtx.Request.Url.AbsolutePath.TrimStart('/')), "^(rest/[^/]+/)?(.*)filestream/", "$2"));
            byte[] arAnswer;
            if (parCtx.Request.HttpMethod == "POST")
            {
                NameValueCollection scForm = HttpUtility.ParseQueryString(new StreamReader(parCtx.Request.InputStream).ReadToEnd());
                if (parCtx.Request.Url.Segments.Last() == "filelist")
                {
                    parCtx.Response.ContentType = "text/xml";
                    arAnswer = System.Text.Encoding.UTF8.GetBytes(FileList(scForm["FileExtensionList"]));
                    parCtx.Response.OutputStream.Write(arAnswer, 0, arAnswer.Length);
                    return;
                }
                sFile = Path.Combine(atFolder, Path.GetFileName(scForm["FileName"] ?? ""));
            }
            if (!File.Exists(sFile)) { parCtx.Response.StatusCode = 404; return; }
            string sExt = Path.GetExtension(sFile).ToLowerInvariant();
            parCtx.Response.ContentType = sExt == ".xml" ? "text/xml" : sExt == ".json" ? "application/json" : "application/octet-stream";
            arAnswer = File.ReadAllBytes(sFile);
            parCtx.Response.ContentLength64 = arAnswer.Length;
            parCtx.Response.OutputStream.Write(arAnswer, 0, arAnswer.Length);
        }

        /// <summary>
        /// The folder's files as the Model's SectorFile reads them: one NodeFile a file. The list
        /// takes extensions as "*.xlsx;*.pdf", ".xlsx" or "xlsx", split on "," or ";".
        /// </summary>
        private string FileList(string parExtensions)
        {
            string[] arExt = (parExtensions ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(e => e.Contains('*') ? e : "*." + e.TrimStart('.')).DefaultIfEmpty("*.*").ToArray();
            string sList = string.Concat(arExt.SelectMany(e => Directory.GetFiles(atFolder, e)).Distinct().OrderBy(f => f).Select(f => new FileInfo(f)).Select(f =>
                $"<NodeFile Name=\"{SecurityElement.Escape(f.Name)}\" Extension=\"{SecurityElement.Escape(f.Extension)}\" DateCreation=\"{f.CreationTime:s}\" "
                + $"DateUpdate=\"{f.LastWriteTime:s}\" FileSize=\"{f.Length}\" Attributes=\"{f.Attributes}\" />"));
            return $"<SectorFile CurrentPath=\"/\" Filter=\"{SecurityElement.Escape(string.Join(";", arExt))}\">{sList}</SectorFile>";
        }

        private DataSet Answer(string parAction, NameValueCollection parForm)
        {
            using MySqlConnection fwConn = new MySqlConnection(atConnString);
            fwConn.Open();
            switch (parAction)
            {
                case "ready":
                    return Single("ready", 1);
                case "DbExecute":
                    return Single("rows", Command(fwConn, parForm["DbCommand"]).ExecuteNonQuery());
                case "ExecuteScalar":
                    return Single("value", Command(fwConn, parForm["DbCommand"]).ExecuteScalar());
                case "DbSelect":
                    string sSql = parForm["DbCommand"];
                    if (sSql == null)
                    {
                        sSql = $"SELECT {parForm["DbFieldList"]} FROM {parForm["DbTable"]}";
                        if (!string.IsNullOrEmpty(parForm["DbWhere"])) sSql += " WHERE " + parForm["DbWhere"];
                        if (!string.IsNullOrEmpty(parForm["DbOrderBy"])) sSql += " ORDER BY " + parForm["DbOrderBy"];
                        if (int.TryParse(parForm["MaxRows"], out int iMax) && iMax > -1) sSql += " LIMIT " + iMax;
                    }
                    return Select(Command(fwConn, sSql), bool.TryParse(parForm["DbFillSchema"], out bool bSchema) && bSchema);
                case "DbSave":
                    return Save(fwConn, parForm);
                case "DbSchema":
                    return Schema(fwConn, parForm);
                default:
                    throw new NotSupportedException(parAction);
            }
        }

        private static MySqlCommand Command(MySqlConnection parConn, string parSql)
        {
            return new MySqlCommand(parSql, parConn);
        }

        private static DataSet Single(string parColumn, object parValue)
        {
            DataSet ds = new DataSet();
            DataTable dt = ds.Tables.Add("Result");
            dt.Columns.Add(parColumn, parValue == null || parValue is DBNull ? typeof(string) : parValue.GetType());
            dt.Rows.Add(parValue);
            return ds;
        }

        private static DataSet Select(MySqlCommand parCommand, bool parSchema)
        {
            DataSet ds = new DataSet();
            MySqlDataAdapter da = new MySqlDataAdapter(parCommand);
            if (parSchema) da.FillSchema(ds, SchemaType.Source);
            da.Fill(ds);
            return ds;
        }

        /// <summary>
        /// The edge sends the row's key values: a new row is inserted with the keys that have a
        /// value (a null key is left to the database), and the stored row is answered.
        /// </summary>
        private static DataSet Save(MySqlConnection parConn, NameValueCollection parForm)
        {
            const string c_null = "[db!null!value]";
            string sTable = parForm["DbTable"];
            string[] arKey = parForm["DbFieldList"].Split(',').Select(k => k.Trim()).ToArray();
            MySqlCommand cmd = Command(parConn, "");
            string[] arSet = arKey.Where(k => parForm[k] != c_null).ToArray();
            foreach (string k in arSet) cmd.Parameters.AddWithValue("@" + k, parForm[k]);
            if (bool.Parse(parForm["IsNew"]))
            {
                cmd.CommandText = $"INSERT INTO {sTable} ({string.Join(", ", arSet)}) VALUES ({string.Join(", ", arSet.Select(k => "@" + k))})";
                cmd.ExecuteNonQuery();
                if (arSet.Length < arKey.Length) cmd.Parameters.AddWithValue("@" + arKey.First(k => !arSet.Contains(k)), cmd.LastInsertedId);
            }
            cmd.CommandText = $"SELECT * FROM {sTable} WHERE {string.Join(" AND ", arKey.Select(k => k + " = @" + k))}";
            return Select(cmd, false);
        }

        private static DataSet Schema(MySqlConnection parConn, NameValueCollection parForm)
        {
            DataSet ds = new DataSet();
            string sType = parForm["DbSchemaType"];
            DataTable dt = sType switch
            {
                "ByRestriction" => parConn.GetSchema(parForm["DbSchemaTable"], parForm["DbSchemaRestrict"]?.Split(',').Select(r => r.Length == 0 ? null : r).ToArray()),
                // The collections the database offers, and a table's columns.
                "Root" => parConn.GetSchema(),
                "TableColumns" => parConn.GetSchema("Columns", new[] { null, parConn.Database, parForm["DbSchemaTable"] }),
                _ => parConn.GetSchema("Tables", new[] { null, parConn.Database }),
            };
            if (sType == "Table") dt = dt.Select("TABLE_TYPE = 'BASE TABLE'").CopyToDataTableOrEmpty(dt);
            if (sType == "View") dt = dt.Select("TABLE_TYPE = 'VIEW'").CopyToDataTableOrEmpty(dt);
            // The relations (foreign keys) of the database, as the MySQL edge lists them.
            if (sType == "Relation")
            {
                MySqlCommand cmd = Command(parConn, "SELECT ROW_NUMBER() OVER (ORDER BY REFERENCED_TABLE_NAME, POSITION_IN_UNIQUE_CONSTRAINT) AS RelationId, "
                    + "REFERENCED_TABLE_NAME AS TabName1, REFERENCED_COLUMN_NAME AS PKey, TABLE_NAME AS TabName2, COLUMN_NAME AS FKey, "
                    + "'' AS DisplayField, '' AS DetailTitle, '' AS DetailTemplate, 0 AS AutoRelMax FROM information_schema.key_column_usage "
                    + "WHERE table_schema = @db AND REFERENCED_TABLE_NAME IS NOT NULL ORDER BY TabName1, POSITION_IN_UNIQUE_CONSTRAINT");
                cmd.Parameters.AddWithValue("@db", parConn.Database);
                return Select(cmd, true);
            }
            ds.Tables.Add(dt);
            return ds;
        }

        public void Dispose() { fwListener.Stop(); }
    }

    internal static class RowsExtension
    {
        public static DataTable CopyToDataTableOrEmpty(this DataRow[] parRows, DataTable parShape)
        {
            DataTable dt = parShape.Clone();
            foreach (DataRow r in parRows) dt.ImportRow(r);
            return dt;
        }
    }
}
