// Stand-in for the remote data server that EdgeSqlHttp talks to (not the real server): a small
// HTTP server that answers the edge's requests for real by running them on a MySQL/MariaDB
// database. Requests are form posts to <base>app/<lang>/<action>; each answer is an XML data set
// (with its schema), or a table named "Err" (Message, Class, Function) when the work fails.
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using MySql.Data.MySqlClient;

namespace DataServer
{
    public sealed class DataServer : IDisposable
    {
        private readonly HttpListener fwListener = new HttpListener();
        private readonly string atConnString;

        /// <summary>
        /// Listens on parUrl (for example http://127.0.0.1:5000/) and runs requests on parConnString.
        /// </summary>
        public DataServer(string parUrl, string parConnString)
        {
            atConnString = parConnString;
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
            DataTable dt = sType == "ByRestriction"
                ? parConn.GetSchema(parForm["DbSchemaTable"], parForm["DbSchemaRestrict"]?.Split(',').Select(r => r.Length == 0 ? null : r).ToArray())
                : parConn.GetSchema("Tables", new[] { null, parConn.Database });
            if (sType == "Table") dt = dt.Select("TABLE_TYPE = 'BASE TABLE'").CopyToDataTableOrEmpty(dt);
            if (sType == "View") dt = dt.Select("TABLE_TYPE = 'VIEW'").CopyToDataTableOrEmpty(dt);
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
